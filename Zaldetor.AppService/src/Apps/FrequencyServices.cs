using System.Collections.Generic;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService.Apps
{
    /// <summary>
    /// Class for Frequency services
    /// </summary>
    public class FrequencyServices
    {
        /// <summary>
        /// Method for InsertOrUpdate Frequency
        /// </summary>
        /// <param name="cFrequency"></param>
        /// <returns></returns>
        public Frequency Frequency_InsertOrUpdate(Frequency cFrequency)
        {
            // Each method creates a new BfFrequency and returns its result unchanged.
            return new BfFrequency().Frequency_InsertOrUpdate(cFrequency);
        }

        /// <summary>
        /// Method for list frequency
        /// </summary>
        /// <param name="cFrequency"></param>
        /// <returns></returns>
        public List<Frequency> Frequency_List(Frequency cFrequency)
        {
            // The argument is passed through without checks, so null handling is left to the
            // layers below.
            return new BfFrequency().Frequency_List(cFrequency);
        }

        /// <summary>
        /// Method for Delete frequency
        /// </summary>
        /// <param name="cFrequency"></param>
        /// <returns></returns>
        public Frequency Frequency_Delete(Frequency cFrequency)
        {
            // The deleted-record result is returned unchanged.
            return new BfFrequency().Frequency_Delete(cFrequency);
        }
    }
}
