/*
 * Carries one point of per-year chart data: an id, a month label, a colour string, an assessment
 * amount, a payment amount and a tax-year label. Each property is a plain get and set over its own
 * private backing field, with no validation or conversion. Monthno and AssTaxyear are therefore
 * stored as text exactly as given.
 */
namespace Zaldetor.Core.Entity
{
    public class AssItemPerYearGraph
    {
        private int _valueId;
        private string _monthno;
        /// <summary>
        /// Color is free text, and nothing here checks its format.
        /// </summary>
        private string _color;
        /// <summary>
        /// Assessment and Payment are double, so summed money values can carry binary rounding
        /// error that the decimal fields in HarmonizedDl avoid.
        /// </summary>
        private double _assessment;
        private double _payment;
        private string _asstaxyear;


        public int ValueId
        {
            get
            {
                return _valueId;
            }

            set
            {
                _valueId = value;
            }
        }

        public string Monthno
        {
            get
            {
                return _monthno;
            }

            set
            {
                _monthno = value;
            }
        }

        public string Color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
            }
        }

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
