/*
 * Wires a point-of-sale table the way the host program must, then drives it. Main registers rounds
 * and lines as types, so each Resolve builds a new one. It registers the tax table and the
 * in-memory remote service as instances that every resolved object shares, then builds a one-group
 * catalog and calls ServeTable. ServeTable resolves a TableModel and adds lines around a NewRound
 * call. It files a remote order under the table's number, removes the first round through a DTO
 * copy, and prints each round left with its lines and totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PosTables.Core;
using PosTables.Core.Interfaces;
using RemoteTableServiceAdapter;
using Unity;

namespace PosTables.Example
{
    /// <summary>
    /// Does the host program's part: registers the round and line classes, hands in the tax table,
    /// the remote service and a catalog, and works one table through TableModel.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var container = new UnityContainer();
            // Rounds have their container filled by Unity and resolve their lines from it, so both
            // registrations must sit in the same container.
            container.RegisterType<ITableRoundModel, TableRoundModel>();
            container.RegisterType<ITableItemModel, TableItemModel>();
            var taxes = new TaxTable();
            // All three products use DdvID 1, the only rate here; a line whose product names an
            // unlisted DdvID throws when its Ddv is read.
            taxes.TaxList.Add(new Tax { DdvID = 1, Ddv = 22m });
            container.RegisterInstance<ITaxTable>(taxes);
            var remoteService = new InMemoryRemoteTablesService();
            container.RegisterInstance<IRemoteTablesService>(remoteService);

            var coffee = new ProductDTO { ProductID = 1, ProductName = "Coffee", Price = 1.80m, DdvID = 1 };
            // Sale 10 becomes the cake line's 10 % discount when a round first adds it.
            var cake = new ProductDTO { ProductID = 2, ProductName = "Cake", Price = 3.50m, DdvID = 1, Sale = 10 };
            var water = new ProductDTO { ProductID = 3, ProductName = "Water", Price = 1.20m, DdvID = 1 };
            var catalog = new SquareCatalogTableModule
            {
                AllCatalog = new List<IProductTypeDTO>
                {
                    new ProductTypeDTO
                    {
                        ProductTypeID = 1, ProductTypeDesc = "Bar",
                        GenProducts = new List<IProductDTO> { coffee, cake, water }
                    }
                }
            };

            // Only type-load and missing-file errors are caught here; any other exception leaves
            // Main.
            try
            {
                ServeTable(container, remoteService, catalog);
            }
            catch (Exception e) when (e is TypeLoadException || e is System.IO.FileNotFoundException)
            {
                Console.WriteLine("TableModel needs WPF's PresentationCore (Windows) and cannot load here: " + e.Message);
            }
        }

        private static void ServeTable(IUnityContainer container, InMemoryRemoteTablesService remoteService,
            SquareCatalogTableModule catalog)
        {
            var table = container.Resolve<TableModel>();
            // Number is set before AddOrder below, which files the order under it.
            table.Number = 4;
            var coffee = catalog.AllItems.Single(x => x.ProductID == 1);

            table.Add(coffee);
            table.IncrementQuantity(coffee.ProductID);
            table.Add(catalog.AllItems.Single(x => x.ProductID == 2));
            table.NewRound();
            table.Add(catalog.AllItems.Single(x => x.ProductID == 3));

            // The remote order asks for two cakes, product 2 at 3.50.
            var order = new RemoteOrder("web-1", new[] { new RemoteProduct { Id = 2, Price = 3.50m, Quantity = 2 } });
            remoteService.AddOrder(table.Number, order);
            Console.WriteLine("Remote order added: " + table.NewRemoteRound(order, catalog));

            var firstRound = table.Rounds.First();
            // The round is handed over as a TableRoundModelDto holding its Order, flags and a
            // TableItemModelDto per line, not as the live round.
            table.Remove(new List<ITableRoundModelDto> { new TableRoundModelDto(firstRound) }, true);
            Console.WriteLine($"Round {firstRound.Order} invoiced; table {table.Number} has {table.OpenRounds} rounds, " +
                              $"{table.AllOpenItemsCount} lines, status {table.RemoteRoundStatusColor}");

            foreach (var round in table.Rounds)
            {
                Console.WriteLine(round.RemoteOrder == null
                    ? $"Round {round.Order}"
                    : $"Round {round.Order}, remote order {round.RemoteOrder.OrderKey} ({round.RemoteOrder.StatusColor})");
                foreach (var line in round.Items)
                    Console.WriteLine($"  {line.Product.ProductName,-8} {line.Quantity} x {line.Price:0.00} " +
                                      $"-{line.DiscountInP}% = {line.Total:0.00}");
                // A round's total is the sum of its line totals, each printed above.
                Console.WriteLine($"  total {round.Items.Sum(x => x.Total):0.00}");
            }
        }
    }
}
