/*
 * Declares async lookups for a ParentSister list and for the Attribs of a given dealer code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenviLix
{
    public interface IParentSister
    {
        Task<List<ParentSister>> getSister();
        Task<Attribs> getAttributes(string DealerCode);
    }
}
