// Stand-in for the remote ordering service, which cannot be had: holds orders per table number
// in memory; completing an order takes it off.
using System.Collections.Generic;
using System.Linq;

namespace RemoteTableServiceAdapter
{
    public class InMemoryRemoteTablesService : IRemoteTablesService
    {
        private readonly Dictionary<int, List<IRemoteOrderWithStatus>> _orders =
            new Dictionary<int, List<IRemoteOrderWithStatus>>();

        public void AddOrder(int tableNumber, IRemoteOrderWithStatus order)
        {
            if (!_orders.TryGetValue(tableNumber, out var orders))
                _orders[tableNumber] = orders = new List<IRemoteOrderWithStatus>();
            orders.Add(order);
        }

        public IEnumerable<IRemoteOrderWithStatus> GetRemoteRounds(int tableNumber)
        {
            return _orders.TryGetValue(tableNumber, out var orders)
                ? orders.ToList()
                : new List<IRemoteOrderWithStatus>();
        }

        public void CompleteOrder(string orderKey)
        {
            foreach (var orders in _orders.Values)
                orders.RemoveAll(x => x.OrderKey == orderKey);
        }
    }
}
