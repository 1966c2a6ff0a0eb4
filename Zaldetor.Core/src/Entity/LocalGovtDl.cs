/*
 * Pairs LgaName with LgaId through two get and set properties over private fields, with no checks.
 */
namespace Zaldetor.Core.Entity
{
    public class LocalGovtDl
    {
        private string _lgaName;
        /// <summary>
        /// LgaId is int here, while MappedPayerDl and cAssessPayerParameter use long for the same
        /// name.
        /// </summary>
        private int _lgaId;

        public string LgaName
        {
            get
            {
                return _lgaName;
            }

            set
            {
                _lgaName = value;
            }
        }

        public int LgaId
        {
            get
            {
                return _lgaId;
            }

            set
            {
                _lgaId = value;
            }
        }
    }
}
