// Stand-in for the adapter to the remote ordering service, which cannot be had: an order whose
// colour follows from its state.
using System.Collections.Generic;

namespace RemoteTableServiceAdapter
{
    public class RemoteOrder : IRemoteOrderWithStatus
    {
        public RemoteOrder(string orderKey, IEnumerable<RemoteProduct> remoteProducts)
        {
            OrderKey = orderKey;
            RemoteProducts = new List<RemoteProduct>(remoteProducts);
        }

        public string OrderKey { get; }
        public bool Accepted { get; set; }
        public bool PaymentReq { get; set; }
        public bool ToDelete { get; set; }
        public IEnumerable<RemoteProduct> RemoteProducts { get; }

        public string StatusColor
        {
            get
            {
                if (ToDelete) return "Red";
                if (!Accepted) return "Orange";
                return PaymentReq ? "Blue" : "Green";
            }
        }
    }
}
