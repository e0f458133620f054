/*
 * Declares an asynchronous source that returns a list of Alert objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
namespace FenviLix
{
    public interface IAlert
    {
        Task<List<Alert>> getAlerts();
    }
}
