// Stand-in for the adapter to the remote ordering service, which cannot be had: an order that
// came in for a table, with the status fields the table reads and copies.
using System.Collections.Generic;

namespace RemoteTableServiceAdapter
{
    public interface IRemoteOrderWithStatus
    {
        string OrderKey { get; }
        bool Accepted { get; set; }
        bool PaymentReq { get; set; }
        bool ToDelete { get; set; }
        string StatusColor { get; }
        IEnumerable<RemoteProduct> RemoteProducts { get; }
    }
}
