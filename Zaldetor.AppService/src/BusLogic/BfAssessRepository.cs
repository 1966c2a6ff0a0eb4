/*
 * Passes assessment repository operations to DaAssessRepository: single saves, several bulk
 * imports from a DataTable, approval and renewal listings, and deletion. Every method creates a
 * new DaAssessRepository per call, forwards its arguments unchanged and returns that call's
 * result, and the class keeps no state between calls.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using System.Data;

namespace Zaldetor.AppService.BusLogic
{
    public class BfAssessRepository : BfBaseClass
    {

        public AssessRepository AssessRepository_InsertOrUpdate(AssessRepository cAssessRepository)
        {
            return new DaAssessRepository().AssessRepository_InsertOrUpdate(cAssessRepository);
        }

        /// <summary>
        /// The bulk-insert variants (plain, Additional, Manual, Renew) take the same
        /// AssessRepository plus a DataTable of rows; the table is handed over as is, so its column
        /// layout must match what the chosen data-layer method expects.
        /// </summary>
        public AssessRepository AssessRepository_BulkInsert(AssessRepository cAssessRepository, DataTable datatable)
        {
            return new DaAssessRepository().AssessRepository_BulkInsert(cAssessRepository, datatable);
        }

        public AssessRepository AssessRepository_BulkInsertAdditional(AssessRepository cAssessRepository, DataTable datatable)
        {
            return new DaAssessRepository().AssessRepository_BulkInsertAdditional(cAssessRepository, datatable);
        }

        public AssessRepository AssessRepository_ManualBulkInsert(AssessRepository cAssessRepository, DataTable datatable)
        {
            return new DaAssessRepository().AssessRepository_ManualBulkInsert(cAssessRepository, datatable);
        }

        /// <summary>
        /// Unlike the other bulk inserts this takes no DataTable; the data layer receives only the
        /// AssessRepository object.
        /// </summary>
        public AssessRepository AutoAssMapPayer_BulkInsert(AssessRepository cAssessRepository)
        {
            return new DaAssessRepository().AutoAssMapPayer_BulkInsert(cAssessRepository);
        }

        public AssessRepository AssessRepository_BulkInsertRenew(AssessRepository cAssessRepository, DataTable datatable)
        {
            return new DaAssessRepository().AssessRepository_BulkInsertRenew(cAssessRepository, datatable);
        }

        public List<AssessRepository> AssessRepository_ListApproval(AssessRepository cAssessRepository, int userId)
        {
            return new DaAssessRepository().AssessRepository_ListApproval(cAssessRepository, userId);
        }

        /// <summary>
        /// The int parameter here is instucode, not a user id as in AssessRepository_ListApproval
        /// above.
        /// </summary>
        public List<AssessRepository> AssessRepository_RenewalListApproval(AssessRepository cAssessRepository, int instucode)
        {
            return new DaAssessRepository().AssessRepository_RenewalListApproval(cAssessRepository, instucode);
        }

        /// <summary>
        /// renewalType and agentUtin are forwarded as given; a null agentUtin is not checked at
        /// this layer.
        /// </summary>
        public List<AssessRepository> AssessRepository_AutomaticRenewalListForApproval(AssessRepository cAssessRepository, int renewalType, string agentUtin)
        {
            return new DaAssessRepository().AssessRepository_AutomaticRenewalListForApproval(cAssessRepository, renewalType, agentUtin);
        }

        public List<AssessRepository> AssessRepository_UnApprovalList(AssessRepository cAssessRepository)
        {
            return new DaAssessRepository().AssessRepository_UnApprovalList(cAssessRepository);
        }

        /// <summary>
        /// The reversal listing is filtered with userId, whereas the reversal-harm list below
        /// receives only the repository object.
        /// </summary>
        public List<AssessRepository> AssessRepositoryList_ReversalApproval(AssessRepository cAssessRepository, int userId)
        {
            return new DaAssessRepository().AssessRepositoryList_ReversalApproval(cAssessRepository, userId);
        }

        public List<AssessRepository> AssessRepositoryList_ReversalHarmApproval(AssessRepository cAssessRepository)
        {
            return new DaAssessRepository().AssessRepositoryList_ReversalHarmApproval(cAssessRepository);
        }

        public AssessRepository AssessRepository_Delete(AssessRepository cAssessRepository)
        {
            return new DaAssessRepository().AssessRepository_Delete(cAssessRepository);
        }

    }

}
