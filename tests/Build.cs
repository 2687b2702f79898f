using PosTables.Core;
using PosTables.Core.Interfaces;
using Unity;

namespace PosTables.Core.Tests
{
    /// <summary>
    /// Joins rounds and lines as the program does: through a Unity container with the round and
    /// line registered and a tax table handed in.
    /// </summary>
    internal static class Build
    {
        public static ITableRoundModel Round()
        {
            var container = new UnityContainer();
            container.RegisterType<ITableRoundModel, TableRoundModel>();
            container.RegisterType<ITableItemModel, TableItemModel>();
            var taxes = new TaxTable();
            taxes.TaxList.Add(new Tax { DdvID = 1, Ddv = 22m });
            taxes.TaxList.Add(new Tax { DdvID = 2, Ddv = 9.5m });
            container.RegisterInstance<ITaxTable>(taxes);
            return container.Resolve<ITableRoundModel>();
        }

        public static ProductDTO Product(int id, decimal price)
        {
            return new ProductDTO { ProductID = id, Price = price, DdvID = 1, ProductName = "Product " + id };
        }
    }
}
