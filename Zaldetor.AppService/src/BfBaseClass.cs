/*
 * Empty abstract base class, with no members, for the facade classes.
 */
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService
{
    public abstract class BfBaseClass

    {
    }

}
