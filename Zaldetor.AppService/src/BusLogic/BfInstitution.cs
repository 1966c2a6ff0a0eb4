/*
 * Forwards Institution save, list and delete requests to a new DaInstitution on each call and
 * returns its results untouched, so any checks and error handling live in the data layer.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfInstitution : BfBaseClass
    {

        public Institution Institution_InsertOrUpdate(Institution cInstitution)
        {
            return new DaInstitution().Institution_InsertOrUpdate(cInstitution);
        }

        public List<Institution> Institution_List(Institution cInstitution)
        {
            return new DaInstitution().Institution_List(cInstitution);
        }

        public Institution Institution_Delete(Institution cInstitution)
        {
            return new DaInstitution().Institution_Delete(cInstitution);
        }

    }

}
