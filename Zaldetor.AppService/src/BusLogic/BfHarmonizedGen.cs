/*
 * Forwards HarmonizedGen save, insert, list and delete requests to a new DaHarmonizedGen per call,
 * returning whatever it returns; no state is kept between calls.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfHarmonizedGen : BfBaseClass
    {

        public HarmonizedGen Harmonized_InsertOrUpdate(HarmonizedGen cHarmonizedGen)
        {
            return new DaHarmonizedGen().Harmonized_InsertOrUpdate(cHarmonizedGen);
        }
        /// <summary>
        /// Separate from Harmonized_InsertOrUpdate above; the two differ only in the data-layer
        /// method they reach.
        /// </summary>
        public HarmonizedGen Harmonized_Insert(HarmonizedGen cHarmonizedGen)
        {
            return new DaHarmonizedGen().Harmonized_Insert(cHarmonizedGen);
        }

        public List<HarmonizedGen> Harmonized_List(HarmonizedGen cHarmonizedGen)
        {
            return new DaHarmonizedGen().Harmonized_List(cHarmonizedGen);
        }

        public HarmonizedGen Harmonized_Delete(HarmonizedGen cHarmonizedGen)
        {
            return new DaHarmonizedGen().Harmonized_Delete(cHarmonizedGen);
        }

    }

}
