/*
 * Forwards approval and disapproval requests for several record kinds to DaApprovalDetail: records
 * passed as UsersInformation, RevenueLocation, RevenuePayerSetup, RevSetUpDescp and
 * AssessRepository, plus company business type ids. Each method builds a fresh DaApprovalDetail,
 * passes its arguments through unchanged and returns whatever that call returns, so any
 * validation, persistence and error handling happen there. The class has no fields, so calls share
 * no state here and can run in any order, and exceptions from the data layer reach the caller as
 * thrown.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfApprovalDetail : BfBaseClass
    {

        /// <summary>
        /// Single entry point for saving an ApprovalDetail; whether it inserts or updates is
        /// decided inside DaApprovalDetail, not here.
        /// </summary>
        public ApprovalDetail ApprovalDetails_InsertOrUpdate(ApprovalDetail cApprovalDetail)
        {
            return new DaApprovalDetail().ApprovalDetails_InsertOrUpdate(cApprovalDetail);
        }

        /// <summary>
        /// Unlike ApprovalDetails_InsertOrUpdate, this also hands userId and the UsersInformation
        /// record to the data layer.
        /// </summary>
        public ApprovalDetail ApprovalDetails_Insert(ApprovalDetail cApprovalDetail, int userId, UsersInformation cUsersInformation)
        {
            return new DaApprovalDetail().ApprovalDetails_Insert(cApprovalDetail, userId, cUsersInformation);
        }

        /// <summary>
        /// Disapproval counterpart of ApprovalDetails_Insert; it takes no separate userId, only the
        /// UsersInformation object.
        /// </summary>
        public ApprovalDetail ApprovalDisapproveDetails(ApprovalDetail cApprovalDetail, UsersInformation cUsersInformation)
        {
            return new DaApprovalDetail().ApprovalDisapproveDetails(cApprovalDetail, cUsersInformation);
        }

        /// <summary>
        /// Location approval and disapproval take the same three arguments: the detail, the int
        /// locationId and the RevenueLocation record.
        /// </summary>
        public ApprovalDetail LocationApprovalDetails(ApprovalDetail cApprovalDetail, int locationId, RevenueLocation cRevenueLocation)
        {
            return new DaApprovalDetail().LocationApprovalDetails(cApprovalDetail, locationId, cRevenueLocation);
        }

        public ApprovalDetail LocationDisApprovalDetails(ApprovalDetail cApprovalDetail, int locationId, RevenueLocation cRevenueLocation)
        {
            return new DaApprovalDetail().LocationDisApprovalDetails(cApprovalDetail, locationId, cRevenueLocation);
        }

        /// <summary>
        /// The list comes straight from DaApprovalDetail; this layer adds no filtering and does not
        /// turn a null result into an empty list.
        /// </summary>
        public List<ApprovalDetail> ApprovalDetails_List(ApprovalDetail cApprovalDetail)
        {
            return new DaApprovalDetail().ApprovalDetails_List(cApprovalDetail);
        }

        /// <summary>
        /// Returns an ApprovalDetail rather than a status flag; what it holds after deletion is set
        /// by DaApprovalDetail.
        /// </summary>
        public ApprovalDetail ApprovalDetails_Delete(ApprovalDetail cApprovalDetail)
        {
            return new DaApprovalDetail().ApprovalDetails_Delete(cApprovalDetail);
        }

        /// <summary>
        /// The four RevenuePayer methods take a long revPayerId with the RevenuePayerSetup record;
        /// the True and False modification variants below are separate data-layer calls, not one
        /// call with a flag.
        /// </summary>
        public ApprovalDetail RevenuePayerApprovalDetails(ApprovalDetail cApprovalDetail, long revPayerId, RevenuePayerSetup cRevenuePayerSetup)
        {
            return new DaApprovalDetail().RevenuePayerApprovalDetails(cApprovalDetail, revPayerId, cRevenuePayerSetup);
        }

        public ApprovalDetail RevenuePayerTrueApprovalModifications(ApprovalDetail cApprovalDetail, long revPayerId, RevenuePayerSetup cRevenuePayerSetup)
        {
            return new DaApprovalDetail().RevenuePayerTrueApprovalModifications(cApprovalDetail, revPayerId, cRevenuePayerSetup);
        }

        public ApprovalDetail RevenuePayerFalseApprovalModifications(ApprovalDetail cApprovalDetail, long revPayerId, RevenuePayerSetup cRevenuePayerSetup)
        {
            return new DaApprovalDetail().RevenuePayerFalseApprovalModifications(cApprovalDetail, revPayerId, cRevenuePayerSetup);
        }

        public ApprovalDetail RevenuePayerDisApprovalDetails(ApprovalDetail cApprovalDetail, long revPayerId, RevenuePayerSetup cRevenuePayerSetup)
        {
            return new DaApprovalDetail().RevenuePayerDisApprovalDetails(cApprovalDetail, revPayerId, cRevenuePayerSetup);
        }

        /// <summary>
        /// revenueId is an int here, matching RevDespSetupDisApprovalDetails below.
        /// </summary>
        public ApprovalDetail RevDespSetupApprovalDetails(ApprovalDetail cApprovalDetail, int revenueId, RevSetUpDescp cRevSetUpDescp)
        {
            return new DaApprovalDetail().RevDespSetupApprovalDetails(cApprovalDetail, revenueId, cRevSetUpDescp);
        }

        public ApprovalDetail RevDespSetupDisApprovalDetails(ApprovalDetail cApprovalDetail, int revenueId, RevSetUpDescp cRevSetUpDescp)
        {
            return new DaApprovalDetail().RevDespSetupDisApprovalDetails(cApprovalDetail, revenueId, cRevSetUpDescp);
        }

        /// <summary>
        /// Approval, reversal and reversal-harm approval of assessment repository entries take
        /// assReposId as long, while the three disapproval methods further down take it as int, so
        /// a long id must be converted before calling those.
        /// </summary>
        public ApprovalDetail AssessPayerApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            return new DaApprovalDetail().AssessPayerApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        public ApprovalDetail AssessPayerReversalApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            return new DaApprovalDetail().AssessPayerReversalApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        public ApprovalDetail AssessPayerReversalHarmApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            return new DaApprovalDetail().AssessPayerReversalHarmApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// Extention variant of the reversal-harm approval with identical arguments; this class
        /// contains no logic choosing between the two, so the caller decides which to use.
        /// </summary>
        public ApprovalDetail AssessPayerReversalHarmApprovalDetailsExtention(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            return new DaApprovalDetail().AssessPayerReversalHarmApprovalDetailsExtention(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// The disapproval methods mirror the three approval paths above one to one: plain,
        /// reversal and reversal harm.
        /// </summary>
        public ApprovalDetail AssessPayerDisApprovalDetails(ApprovalDetail cApprovalDetail, int assReposId, AssessRepository cAssessRepository)
        {
            return new DaApprovalDetail().AssessPayerDisApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        public ApprovalDetail AssessPayerReversalDisApprovalDetails(ApprovalDetail cApprovalDetail, int assReposId, AssessRepository cAssessRepository)
        {
            return new DaApprovalDetail().AssessPayerReversalDisApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        public ApprovalDetail AssessPayerReversalHarmDisApprovalDetails(ApprovalDetail cApprovalDetail, int assReposId, AssessRepository cAssessRepository)
        {
            return new DaApprovalDetail().AssessPayerReversalHarmDisApprovalDetails(cApprovalDetail, assReposId, cAssessRepository);
        }

        /// <summary>
        /// Business-type approval needs only the detail and coybustypeId; no entity object is
        /// passed, unlike the other approval pairs.
        /// </summary>
        public ApprovalDetail BusTypeApprovalDetails(ApprovalDetail cApprovalDetail, int coybustypeId)
        {
            return new DaApprovalDetail().BusTypeApprovalDetails(cApprovalDetail, coybustypeId);
        }

        public ApprovalDetail BusTypeDisApprovalDetails(ApprovalDetail cApprovalDetail, int coybustypeId)
        {
            return new DaApprovalDetail().BusTypeDisApprovalDetails(cApprovalDetail, coybustypeId);
        }

    }

}
