/*
 * Holds a total assessment and a total payment for one tax-year label. It has the same three value
 * properties as AssItemPerYearGraph, without the id, month and colour.
 */
namespace Zaldetor.Core.Entity
{
    public class AssItemTotalHarmGraph
    {
        /// <summary>
        /// Both amounts read 0.0 until they are set.
        /// </summary>
        private double _assessment;
        private double _payment;
        private string _asstaxyear;

        public double Assessment
        {
            get
            {
                return _assessment;
            }

            set
            {
                _assessment = value;
            }
        }

        public double Payment
        {
            get
            {
                return _payment;
            }

            set
            {
                _payment = value;
            }
        }

        public string AssTaxyear
        {
            get
            {
                return _asstaxyear;
            }

            set
            {
                _asstaxyear = value;
            }
        }
    }
}
