// Stand-in for the adapter to the remote ordering service, which cannot be had: the calls the
// table makes on it.
using System.Collections.Generic;

namespace RemoteTableServiceAdapter
{
    public interface IRemoteTablesService
    {
        IEnumerable<IRemoteOrderWithStatus> GetRemoteRounds(int tableNumber);

        void CompleteOrder(string orderKey);
    }
}
