/*
 * Forwards Payer save, deletion and a range of payer listings (by institution, for setup,
 * approved, for disabling) to a new DaPayer per call and returns each result unchanged. No state
 * is kept, so the methods can run in any order.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfPayer : BfBaseClass
    {

        public Payer Payer_InsertOrUpdate(Payer cPayer)
        {
            return new DaPayer().Payer_InsertOrUpdate(cPayer);
        }

        public List<Payer> Payer_List(Payer cPayer)
        {
            return new DaPayer().Payer_List(cPayer);
        }

        public List<Payer> Payer_ListByInstitution(Payer cPayer)
        {
            return new DaPayer().Payer_ListByInstitution(cPayer);
        }

        public List<Payer> AddendumPayer_ListByInstitution(Payer cPayer)
        {
            return new DaPayer().AddendumPayer_ListByInstitution(cPayer);
        }

        public List<Payer> ReAssessPayerListByInstitution(Payer cPayer)
        {
            return new DaPayer().ReAssessPayerListByInstitution(cPayer);
        }

        /// <summary>
        /// Static, unlike most methods here, so it can be called without a BfPayer instance; it
        /// still creates its own DaPayer.
        /// </summary>
        public static List<Payer> Payer_ListByInstitForSetUp(Payer cPayer)
        {
            return new DaPayer().Payer_ListByInstitForSetUp(cPayer);
        }

        /// <summary>
        /// Also static; it reaches a separate data-layer method from Payer_ListByInstitForSetUp
        /// with the same Payer argument.
        /// </summary>
        public static List<Payer> Payer_ListByInstitForSetUpOnly(Payer cPayer)
        {
            return new DaPayer().Payer_ListByInstitForSetUpOnly(cPayer);
        }

        public List<Payer> Payer_ListByInstsApproved(Payer cPayer)
        {
            return new DaPayer().Payer_ListByInstsApproved(cPayer);
        }

        /// <summary>
        /// Each listing takes the Payer object as its only input; this layer reads none of its
        /// fields, so any filtering happens in DaPayer.
        /// </summary>
        public List<Payer> Payer_ListAll_ApprovedPayer(Payer cPayer)
        {
            return new DaPayer().Payer_ListAll_ApprovedPayer(cPayer);
        }

        public List<Payer> Payer_ListByInstsApprovedForDisable(Payer cPayer)
        {
            return new DaPayer().Payer_ListByInstsApprovedForDisable(cPayer);
        }

        public Payer Payer_Delete(Payer cPayer)
        {
            return new DaPayer().Payer_Delete(cPayer);
        }

    }

}
