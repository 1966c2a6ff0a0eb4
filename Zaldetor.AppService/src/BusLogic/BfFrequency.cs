/*
 * Forwards save, list and delete requests for Frequency records to a fresh DaFrequency per call
 * and returns its result unchanged; the class keeps no state.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfFrequency : BfBaseClass
    {

        public Frequency Frequency_InsertOrUpdate(Frequency cFrequency)
        {
            return new DaFrequency().Frequency_InsertOrUpdate(cFrequency);
        }
        public List<Frequency> Frequency_List(Frequency cFrequency)
        {
            return new DaFrequency().Frequency_List(cFrequency);
        }

        public Frequency Frequency_Delete(Frequency cFrequency)
        {
            return new DaFrequency().Frequency_Delete(cFrequency);
        }

    }

}
