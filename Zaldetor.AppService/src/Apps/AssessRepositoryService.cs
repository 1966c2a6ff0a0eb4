using System.Collections.Generic;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;
using System.Data;

namespace Zaldetor.AppService.Apps
{
    /// <summary>
    /// Class for ASsessRepository Service
    /// </summary>
    public class AssessRepositoryService
    {
        /// <summary>
        /// Method for AssessRepository_InsertOrUpdate
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public AssessRepository AssessRepository_InsertOrUpdate(AssessRepository cAssessRepository)
        {
            // Each method builds a new BfAssessRepository and returns its result unchanged; no
            // validation happens at this layer.
            return new BfAssessRepository().AssessRepository_InsertOrUpdate(cAssessRepository);
        }

        /// <summary>
        /// Method for AssessRepository BulkInsert
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <param name="datatable"></param>
        /// <returns></returns>
        public AssessRepository AssessRepository_BulkInsert(AssessRepository cAssessRepository, DataTable datatable)
        {
            // The DataTable is passed through unchecked, so its column layout must match what the
            // layers below read. Each bulk variant calls its own business-layer method.
            return new BfAssessRepository().AssessRepository_BulkInsert(cAssessRepository, datatable);
        }
        /// <summary>
        /// Method for AssessRepository Addition BulkInsert
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <param name="datatable"></param>
        /// <returns></returns>
        public AssessRepository AssessRepository_BulkInsertAdditional(AssessRepository cAssessRepository, DataTable datatable)
        {
            // The additional-upload variant takes the same arguments as
            // AssessRepository_BulkInsert but calls a separate business-layer method.
            return new BfAssessRepository().AssessRepository_BulkInsertAdditional(cAssessRepository, datatable);
        }

        /// <summary>
        /// Method for AssessRepository Manual BulkInsert
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <param name="datatable"></param>
        /// <returns></returns>
        public AssessRepository AssessRepository_ManualBulkInsert(AssessRepository cAssessRepository, DataTable datatable)
        {
            // The manual bulk variant also takes a DataTable and calls its own business-layer
            // method.
            return new BfAssessRepository().AssessRepository_ManualBulkInsert(cAssessRepository, datatable);
        }

        /// <summary>
        /// Method for AutoAssess Map Payer BulkInsert
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public AssessRepository AutoAssMapPayer_BulkInsert(AssessRepository cAssessRepository)
        {
            // Takes no DataTable, so everything it needs must come from the AssessRepository
            // object.
            return new BfAssessRepository().AutoAssMapPayer_BulkInsert(cAssessRepository);
        }
        /// <summary>
        /// The renewal bulk variant uses the same DataTable shape as the other bulk inserts but
        /// calls a separate business-layer method.
        /// </summary>
        public AssessRepository AssessRepository_BulkInsertRenew(AssessRepository cAssessRepository, DataTable datatable)
        {
            return new BfAssessRepository().AssessRepository_BulkInsertRenew(cAssessRepository, datatable);
        }
        #region AssessRepository Approval List
        /// <summary>
        /// Method for List Assess pager Approval
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<AssessRepository> AssessRepository_ListApproval(AssessRepository cAssessRepository, int userId)
        {
            // userId is forwarded as given.
            return new BfAssessRepository().AssessRepository_ListApproval(cAssessRepository, userId);
        }
        #endregion

        #region AssessRepository renewal list approval
        /// <summary>
        /// Method for AssessRepository renewal list approval
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <param name="instucode"></param>
        /// <returns></returns>
        public List<AssessRepository> AssessRepository_RenewalListApproval(AssessRepository cAssessRepository, int instucode)
        {
            // The second parameter here is named instucode, not userId, and is forwarded
            // unchanged.
            return new BfAssessRepository().AssessRepository_RenewalListApproval(cAssessRepository, instucode);
        }
        #endregion

        /// <summary>
        /// Method for AssessRepository renewal list for approval
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <param name="renewalType"></param>
        /// <param name="agentUtin"></param>
        /// <returns></returns>
        public List<AssessRepository> AssessRepository_AutomaticRenewalListForApproval(AssessRepository cAssessRepository, int renewalType, string agentUtin)
        {
            // renewalType and agentUtin are both forwarded unchanged, with no range or null check
            // at this layer.
            return new BfAssessRepository().AssessRepository_AutomaticRenewalListForApproval(cAssessRepository, renewalType, agentUtin);
        }

        /// <summary>
        /// Method for List Assess pager UnApproval List
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public List<AssessRepository> AssessRepository_UnApprovalList(AssessRepository cAssessRepository)
        {
            // Takes no user argument, unlike the approval lists above.
            return new BfAssessRepository().AssessRepository_UnApprovalList(cAssessRepository);
        }

        #region AssessRepositoryList_ReversalApproval
        /// <summary>
        /// Method for LAssessRepositoryList_ReversalApproval
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<AssessRepository> AssessRepositoryList_ReversalApproval(AssessRepository cAssessRepository, int userId)
        {
            // The reversal list takes a userId, while the harmonized reversal list below takes
            // none.
            return new BfAssessRepository().AssessRepositoryList_ReversalApproval(cAssessRepository, userId);
        }

        /// <summary>
        /// Method for AssessRepositoryList_ReversalHarmApproval
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public List<AssessRepository> AssessRepositoryList_ReversalHarmApproval(AssessRepository cAssessRepository)
        {
            // Takes only the filter object.
            return new BfAssessRepository().AssessRepositoryList_ReversalHarmApproval(cAssessRepository);
        }
        #endregion
        /// <summary>
        /// Method for delete assessRepository
        /// </summary>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public AssessRepository AssessRepository_Delete(AssessRepository cAssessRepository)
        {
            // The delete result is returned unchanged.
            return new BfAssessRepository().AssessRepository_Delete(cAssessRepository);
        }
    }
}
