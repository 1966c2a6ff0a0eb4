using System.Collections.Generic;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.Apps
{
    /// <summary>
    /// Class for ApprovalDetail service
    /// </summary>
    public class ApprovalDetailService
    {
        /// <summary>
        /// Method for ApprovalDetails InsertOrUpdate
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <returns></returns>
        public ApprovalDetail ApprovalDetails_InsertOrUpdate(ApprovalDetail cApprovalDetail)
        {
            // Each method builds a new BfApprovalDetail and returns its result unchanged; this
            // layer adds no workflow checks, so callers must send the right approve or reject
            // step.
            return new BfApprovalDetail().ApprovalDetails_InsertOrUpdate(cApprovalDetail); ;
        }

        /// <summary>
        /// Method for ApprovalDetails Insert
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="userId"></param>
        /// <param name="cUsersInformation"></param>
        /// <returns></returns>
        public ApprovalDetail ApprovalDetails_Insert(ApprovalDetail cApprovalDetail, int userId, UsersInformation cUsersInformation)
        {
            // userId and cUsersInformation are passed as separate arguments.
            return new BfApprovalDetail().ApprovalDetails_Insert(cApprovalDetail, userId, cUsersInformation);
        }

        /// <summary>
        /// Method for Disapprove Details
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="cUsersInformation"></param>
        /// <returns></returns>
        public ApprovalDetail ApprovalDisapproveDetails(ApprovalDetail cApprovalDetail, UsersInformation cUsersInformation)
        {
            // Every approve path here has a matching disapprove path, and each calls its own
            // business-layer method.
            return new BfApprovalDetail().ApprovalDisapproveDetails(cApprovalDetail, cUsersInformation);
        }

        /// <summary>
        /// Method for approveing location details
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="locationId"></param>
        /// <param name="cRevenueLocation"></param>
        /// <returns></returns>
        public ApprovalDetail LocationApprovalDetails(ApprovalDetail cApprovalDetail, int locationId, RevenueLocation cRevenueLocation)
        {
            // locationId is passed beside the RevenueLocation object rather than read from it.
            return new BfApprovalDetail().LocationApprovalDetails(cApprovalDetail, locationId, cRevenueLocation);
        }

        /// <summary>
        /// Method for LocationDisapproveDetails
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="locationId"></param>
        /// <param name="cRevenueLocation"></param>
        /// <returns></returns>
        public ApprovalDetail LocationDisApprovalDetails(ApprovalDetail cApprovalDetail, int locationId, RevenueLocation cRevenueLocation)
        {
            // Takes the same arguments as LocationApprovalDetails, so swapping the two calls swaps
            // approve and reject.
            return new BfApprovalDetail().LocationDisApprovalDetails(cApprovalDetail, locationId, cRevenueLocation);
        }

        /// <summary>
        /// Method fro list approval details
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <returns></returns>
        public List<ApprovalDetail> ApprovalDetails_List(ApprovalDetail cApprovalDetail)
        {
            // Returns the business-layer list unchanged.
            return new BfApprovalDetail().ApprovalDetails_List(cApprovalDetail);
        }

        /// <summary>
        /// Method for delete approval details
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <returns></returns>
        public ApprovalDetail ApprovalDetails_Delete(ApprovalDetail cApprovalDetail)
        {
            // Returns the business-layer delete result unchanged.
            return new BfApprovalDetail().ApprovalDetails_Delete(cApprovalDetail);
        }
        #region Revenue Payer Approval

        /// <summary>
        /// Method for Revenue payer Approval Details
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="revPayerId"></param>
        /// <param name="cRevenuePayerSetup"></param>
        /// <returns></returns>
        public ApprovalDetail RevenuePayerApprovalDetails(ApprovalDetail cApprovalDetail, long revPayerId, RevenuePayerSetup cRevenuePayerSetup)
        {
            // revPayerId is a long here, unlike the int ids used for locations and revenue
            // descriptions.
            return new BfApprovalDetail().RevenuePayerApprovalDetails(cApprovalDetail, revPayerId, cRevenuePayerSetup);
        }

        /// <summary>
        /// Method for Revenue payer true Approval Details Modifications
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="revPayerId"></param>
        /// <param name="cRevenuePayerSetup"></param>
        /// <returns></returns>
        public ApprovalDetail RevenuePayerTrueApprovalModifications(ApprovalDetail cApprovalDetail, long revPayerId, RevenuePayerSetup cRevenuePayerSetup)
        {
            // True and false modification approvals take the same arguments but call different
            // business-layer methods.
            return new BfApprovalDetail().RevenuePayerTrueApprovalModifications(cApprovalDetail, revPayerId, cRevenuePayerSetup);
        }

        /// <summary>
        /// Method for Revenue payer false Approval Details Modifications
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="revPayerId"></param>
        /// <param name="cRevenuePayerSetup"></param>
        /// <returns></returns>
        public ApprovalDetail RevenuePayerFalseApprovalModifications(ApprovalDetail cApprovalDetail, long revPayerId, RevenuePayerSetup cRevenuePayerSetup)
        {
            // The false-modification path of the pair above.
            return new BfApprovalDetail().RevenuePayerFalseApprovalModifications(cApprovalDetail, revPayerId, cRevenuePayerSetup);
        }

        /// <summary>
        /// Method for Revenue payer Disapprove details
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="revPayerId"></param>
        /// <param name="cRevenuePayerSetup"></param>
        /// <returns></returns>
        public ApprovalDetail RevenuePayerDisApprovalDetails(ApprovalDetail cApprovalDetail, long revPayerId, RevenuePayerSetup cRevenuePayerSetup)
        {
            // Disapproval uses the same long revPayerId as approval.
            return new BfApprovalDetail().RevenuePayerDisApprovalDetails(cApprovalDetail, revPayerId, cRevenuePayerSetup);
        }
        #endregion

        #region Revenue Despscription Set up

        /// <summary>
        /// Method for Revenue Description Setup
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="revenueId"></param>
        /// <param name="cRevSetUpDescp"></param>
        /// <returns></returns>
        public ApprovalDetail RevDespSetupApprovalDetails(ApprovalDetail cApprovalDetail, int revenueId, RevSetUpDescp cRevSetUpDescp)
        {
            // revenueId is an int and is passed beside the RevSetUpDescp object.
            return new BfApprovalDetail().RevDespSetupApprovalDetails(cApprovalDetail, revenueId, cRevSetUpDescp);

        }

        /// <summary>
        /// Method for Revenue Description Setup Disapproval
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="revenueId"></param>
        /// <param name="cRevSetUpDescp"></param>
        /// <returns></returns>
        public ApprovalDetail RevDespSetupDisApprovalDetails(ApprovalDetail cApprovalDetail, int revenueId, RevSetUpDescp cRevSetUpDescp)
        {
            // Takes the same arguments as the approval method above it.
            return new BfApprovalDetail().RevDespSetupDisApprovalDetails(cApprovalDetail, revenueId, cRevSetUpDescp);
        }
        #endregion

        #region Assess Payer Approval
        /// <summary>
        /// Method for AssessPayer Approval Details
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="assReposId"></param>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public ApprovalDetail AssessPayerApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            // assReposId is a long on the approval and reversal-approval paths.
            return new BfApprovalDetail().AssessPayerApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// Method for AssessPayer Reversal Approval Details
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="assReposId"></param>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public ApprovalDetail AssessPayerReversalApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            // The reversal approval keeps the long id.
            return new BfApprovalDetail().AssessPayerReversalApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// Method for AssessPayerReversalHarmApprovalDetails
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="assReposId"></param>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public ApprovalDetail AssessPayerReversalHarmApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            // The harmonized reversal approval is separate from the plain reversal approval.
            return new BfApprovalDetail().AssessPayerReversalHarmApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// Same arguments as AssessPayerReversalHarmApprovalDetails, but it calls a separate
        /// Extention method.
        /// </summary>
        public ApprovalDetail AssessPayerReversalHarmApprovalDetailsExtention(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            return new BfApprovalDetail().AssessPayerReversalHarmApprovalDetailsExtention(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// Method for Assess PayerDisApprovalDetails
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="assReposId"></param>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public ApprovalDetail AssessPayerDisApprovalDetails(ApprovalDetail cApprovalDetail, int assReposId, AssessRepository cAssessRepository)
        {
            // The disapproval paths take assReposId as an int, while the approvals take a long, so
            // ids above int range fit only the approval paths.
            return new BfApprovalDetail().AssessPayerDisApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// Method for Assess PayerReversalDisApprovalDetails
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="assReposId"></param>
        /// <param name="cAssessRepository"></param>
        /// <returns></returns>
        public ApprovalDetail AssessPayerReversalDisApprovalDetails(ApprovalDetail cApprovalDetail, int assReposId, AssessRepository cAssessRepository)
        {
            // The reversal disapproval also uses an int id.
            return new BfApprovalDetail().AssessPayerReversalDisApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// The harmonized reversal disapproval also takes an int id.
        /// </summary>
        public ApprovalDetail AssessPayerReversalHarmDisApprovalDetails(ApprovalDetail cApprovalDetail,int assReposId, AssessRepository cAssessRepository)
        {
            return new BfApprovalDetail().AssessPayerReversalHarmDisApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }
        #endregion

        #region BusinessType Approval
        /// <summary>
        /// BusinessType Approval
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="coybustypeId"></param>
        /// <returns></returns>
        public ApprovalDetail BusTypeApprovalDetails(ApprovalDetail cApprovalDetail, int coybustypeId)
        {
            // Takes only the id and the detail object, with no entity argument.
            return new BfApprovalDetail().BusTypeApprovalDetails(cApprovalDetail, coybustypeId);
        }
        #endregion


        #region BusinessType Approval
        /// <summary>
        /// BusinessType Disapproval
        /// </summary>
        /// <param name="cApprovalDetail"></param>
        /// <param name="coybustypeId"></param>
        /// <returns></returns>
        public ApprovalDetail BusTypeDisApprovalDetails(ApprovalDetail cApprovalDetail, int coybustypeId)
        {
            // Disapproval counterpart with the same arguments.
            return new BfApprovalDetail().BusTypeDisApprovalDetails(cApprovalDetail, coybustypeId);
        }
        #endregion
    }
}
