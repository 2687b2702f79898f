/*
 * Checks two things. A round's line, copied into a table transfer object, keeps its order,
 * collapse flag, quantity, discount and totals through a LiteDB insert and lookup. Assigning a
 * catalog fills its item list and raises change notifications in a fixed order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;
using PosTables.Core.Interfaces;
using Xunit;

namespace PosTables.Core.Tests
{
    public class StorageAndCatalogTests
    {
        [Fact]
        public void TableModelDto_CopiedFromALiveRound_RoundTripsThroughLiteDb()
        {
            var round = Build.Round();
            round.Order = 2;
            round.IsCollapsed = true;
            var line = round.Add(Build.Product(3, 4.99m));
            round.ChangeQuantity(3, 3);
            line.DiscountInP = 10;
            var source = new TableModelDto
            {
                Number = 12,
                Rounds = new List<TableRoundModelDto> { new TableRoundModelDto(round) }
            };

            TableModelDto back;
            // The database sits on a memory stream, so no file is written, and the read happens
            // before disposal.
            using (var db = new LiteDatabase(new MemoryStream()))
            {
                var tables = db.GetCollection<TableModelDto>("tables");
                tables.Insert(new TableModelDto(source));
                // Finding the table by 12 relies on Number serving as the document id.
                back = tables.FindById(12);
            }

            var storedRound = Assert.Single(back.Rounds);
            Assert.Equal(2, storedRound.Order);
            Assert.True(storedRound.IsCollapsed);
            var item = Assert.Single(storedRound.Items);
            Assert.Equal(3, item.ProductId);
            Assert.Equal(4.99m, item.Price);
            Assert.Equal(3m, item.Quantity);
            Assert.Equal(3, item.QuantityInt);
            Assert.Equal(10, item.DiscountInP);
            Assert.Equal(22m, item.Ddv);
            // The expected figures match 3 × 4.99 = 14.97 less a 10% discount of 1.497, rounded to
            // 1.50, which leaves 13.47.
            Assert.Equal(13.47m, item.Total);
            Assert.Equal(1.50m, item.DiscountInformational);
        }

        [Fact]
        public void AllCatalog_FillsAllItemsFromRealCategories_AndClearsIsOld()
        {
            var kept = Build.Product(1, 1m);
            var catalog = new SquareCatalogTableModule();
            var announced = new List<string>();
            catalog.PropertyChanged += (s, e) => announced.Add(e.PropertyName);

            // Only the category with ProductTypeID 1 is expected to contribute items; the one with
            // ID 0 is left out.
            catalog.AllCatalog = new List<IProductTypeDTO>
            {
                new ProductTypeDTO { ProductTypeID = 1, GenProducts = new List<IProductDTO> { kept } },
                new ProductTypeDTO { ProductTypeID = 0, GenProducts = new List<IProductDTO> { Build.Product(2, 1m) } }
            };

            Assert.Same(kept, catalog.AllItems.Single());
            Assert.False(catalog.IsOld);
            Assert.Equal(new[] { "AllCatalog", "AllItems", "IsOld" }, announced);
        }
    }
}
