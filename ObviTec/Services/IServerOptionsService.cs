/*
 * Declares asynchronous retrieval of server options and a parameterless Invalidate call.
 */
using System.Threading.Tasks;

using ObviTec.UI.Models;

namespace ObviTec.Services
{
    public interface IServerOptionsService
    {
        Task<ServerOptions> Get();

        void Invalidate();
    }
}
