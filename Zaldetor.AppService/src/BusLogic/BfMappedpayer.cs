/*
 * Passes mapped-payer save, list and delete calls through to a new DaMappedpayer per call and
 * returns the data layer's result unchanged; the class holds no state.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfMappedpayer : BfBaseClass
    {

        public Mappedpayer MappedPayer_InsertOrUpdate(Mappedpayer cMappedpayer)
        {
            return new DaMappedpayer().MappedPayer_InsertOrUpdate(cMappedpayer);
        }

        /// <summary>
        /// The addendum save takes the same Mappedpayer argument as MappedPayer_InsertOrUpdate but
        /// calls a different data-layer method.
        /// </summary>
        public Mappedpayer AddendumMappedPayer_InsertOrUpdate(Mappedpayer cMappedpayer)
        {
            return new DaMappedpayer().AddendumMappedPayer_InsertOrUpdate(cMappedpayer);
        }

        public List<Mappedpayer> MappedPayer_List(Mappedpayer cMappedpayer)
        {
            return new DaMappedpayer().MappedPayer_List(cMappedpayer);
        }

        public Mappedpayer MappedPayer_Delete(Mappedpayer cMappedpayer)
        {
            return new DaMappedpayer().MappedPayer_Delete(cMappedpayer);
        }

    }

}
