using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;
using System.Collections.Generic;

namespace Zaldetor.AppService.Apps
{
    /// <summary>
    /// Class for Institution services
    /// </summary>
    public class InstitutionServices
    {
        /// <summary>
        /// Method for InsertOrUpdate Institution
        /// </summary>
        /// <param name="cInstitution"></param>
        /// <returns></returns>
        public Institution Institution_InsertOrUpdate(Institution cInstitution)
        {
            // Each method creates a new BfInstitution and returns its result unchanged.
            return new BfInstitution().Institution_InsertOrUpdate(cInstitution);
        }

        /// <summary>
        /// Method for list Institution
        /// </summary>
        /// <param name="cInstitution"></param>
        /// <returns></returns>
        public List<Institution> Institution_List(Institution cInstitution)
        {
            // The Institution argument is passed through as given, so any filtering it drives
            // happens below this layer.
            return new BfInstitution().Institution_List(cInstitution);
        }

        /// <summary>
        /// Method for Delete Institution
        /// </summary>
        /// <param name="cInstitution"></param>
        /// <returns></returns>
        public Institution Institution_Delete(Institution cInstitution)
        {
            // Whatever the business layer returns for the delete is handed back as is.
            return new BfInstitution().Institution_Delete(cInstitution);
        }
    }
}
