/*
 * Exposes payer operations as instance methods. Each method forwards the caller's Payer straight
 * to the business type BfPayer and returns its result unchanged. A fresh BfPayer is built for
 * every instance call, so nothing is cached or shared between calls through this class, and
 * callers need no setup or call order. Two methods are static and reach static BfPayer members
 * instead of an instance.
 */
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;
using System.Collections.Generic;

namespace Zaldetor.AppService.Apps
{
    public class PayerServices
    {
        public Payer Payer_InsertOrUpdate(Payer cPayer)
        {
            return new BfPayer().Payer_InsertOrUpdate(cPayer);
        }
        public List<Payer> Payer_List(Payer cPayer)
        {
            return new BfPayer().Payer_List(cPayer);
        }

        public List<Payer> Payer_ListByInstitution(Payer cPayer)
        {
            return new BfPayer().Payer_ListByInstitution(cPayer);
        }

        public List<Payer> AddendumPayer_ListByInstitution(Payer cPayer)
        {
            return new BfPayer().AddendumPayer_ListByInstitution(cPayer);
        }

        public List<Payer> ReAssessPayerListByInstitution(Payer cPayer)
        {
            return new BfPayer().ReAssessPayerListByInstitution(cPayer);
        }

        /// <summary>
        /// Static, so callers reach it through the class name rather than an instance, and no
        /// BfPayer object is created at all.
        /// </summary>
        public static List<Payer> Payer_ListByInstitForSetUp(Payer cPayer)
        {
            return BfPayer.Payer_ListByInstitForSetUp(cPayer);
        }

        public static List<Payer> Payer_ListByInstitForSetUpOnly(Payer cPayer)
        {
            return BfPayer.Payer_ListByInstitForSetUpOnly(cPayer);
        }

        public List<Payer> Payer_ListByInstsApproved(Payer cPayer)
        {
            return new BfPayer().Payer_ListByInstsApproved(cPayer);
        }

        public List<Payer> Payer_ListAll_ApprovedPayer(Payer cPayer)
        {
            return new BfPayer().Payer_ListAll_ApprovedPayer(cPayer);
        }

        public List<Payer> Payer_ListByInstsApprovedForDisable(Payer cPayer)
        {
            return new BfPayer().Payer_ListByInstsApprovedForDisable(cPayer);
        }

        public Payer Payer_Delete(Payer cPayer)
        {
            return new BfPayer().Payer_Delete(cPayer);
        }
    }
}
