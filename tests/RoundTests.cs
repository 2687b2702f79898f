/*
 * Checks a round's adding, quantity changes, removals, loading and selection on rounds built by
 * Build without a table. Invoiced makes a DTO carrying only a product id and a quantity.
 * RemoteRound gives a one-line round tied to order K1, waiting or accepted, to test the
 * waiting-remote lock.
 */
using System.Collections.Generic;
using System.Linq;
using PosTables.Core.Interfaces;
using RemoteTableServiceAdapter;
using Xunit;

namespace PosTables.Core.Tests
{
    public class RoundTests
    {
        private static ITableItemModelDto Invoiced(int productId, decimal quantity)
        {
            return new TableItemModelDto { ProductId = productId, Quantity = quantity };
        }

        private static ITableRoundModel RemoteRound(bool accepted, out ProductDTO product)
        {
            var round = Build.Round();
            product = Build.Product(1, 2m);
            round.Add(product);
            // The line is added before the order is attached; Add itself never checks the waiting
            // state.
            round.RemoteOrder = new RemoteOrder("K1", new[] { new RemoteProduct { Id = 1, Price = 2m, Quantity = 1 } })
                { Accepted = accepted };
            return round;
        }

        [Fact]
        public void Add_SameProductTwice_GivesOneLineOfTwoAndMarksProduct()
        {
            var round = Build.Round();
            var product = Build.Product(7, 4.99m);
            product.Sale = 10;

            var first = round.Add(product);
            var second = round.Add(product);

            // The second add returns the same line, now at 2; price and the 10 % come from the
            // product on the first add.
            Assert.Same(first, second);
            var line = Assert.Single(round.Items);
            Assert.Equal(2m, line.Quantity);
            Assert.Equal(4.99m, line.Price);
            Assert.Equal(10, line.DiscountInP);
            Assert.Same(round, line.Parent);
            Assert.True(product.IsSelected);
            // The test expects the product's own Quantity to follow the line's.
            Assert.Equal(2m, product.Quantity);
            Assert.True(((TableItemModel)line).SelfValidate().IsValid);
        }

        [Fact]
        public void IncrementAndChangeQuantity_ActOnlyOnAnExistingLineAndAQuantityOfOneOrMore()
        {
            var round = Build.Round();
            var line = round.Add(Build.Product(1, 2m));

            Assert.True(round.IncrementQuantity(1));
            Assert.Equal(2m, line.Quantity);
            // No line has product 99, so both calls on it return false.
            Assert.False(round.IncrementQuantity(99));

            Assert.True(round.ChangeQuantity(1, 5));
            Assert.Equal(5m, line.Quantity);
            Assert.False(round.ChangeQuantity(99, 5));
            // A quantity of 0 is refused and the line stays at 5.
            Assert.False(round.ChangeQuantity(1, 0));
            Assert.Equal(5m, line.Quantity);
        }

        [Fact]
        public void RemoveLineAndRemoveAll_ResetTheirProducts()
        {
            var round = Build.Round();
            var a = Build.Product(1, 2m);
            var b = Build.Product(2, 3m);
            var c = Build.Product(3, 4m);
            var lineA = round.Add(a);
            round.Add(b);
            round.Add(c);

            Assert.True(round.Remove(lineA));
            Assert.Equal(2, round.Items.Count);
            // Removing one line resets only its own product; RemoveAll then resets b and c.
            Assert.False(a.IsSelected);
            Assert.Equal(0m, a.Quantity);

            Assert.True(round.RemoveAll());
            Assert.Empty(round.Items);
            Assert.False(b.IsSelected || c.IsSelected);
            Assert.Equal(0m, b.Quantity + c.Quantity);
        }

        [Fact]
        public void WaitingRemoteRound_RefusesCashierRemovals_ButCompletingTakesTheLines()
        {
            var round = RemoteRound(false, out var product);
            var line = round.Items.Single();

            // While the order is unaccepted each cashier path returns false and leaves the line
            // and its product's mark in place.
            Assert.False(round.Remove(line));
            Assert.False(round.RemoveAll());
            Assert.False(round.Remove(new List<ITableItemModelDto> { Invoiced(1, 1) }));
            Assert.Same(line, round.Items.Single());
            Assert.True(product.IsSelected);

            // byComplete true passes the lock; with no parent, the emptied round has no table to
            // leave.
            Assert.True(round.Remove(new List<ITableItemModelDto> { Invoiced(1, 1) }, true));
            Assert.Empty(round.Items);
        }

        [Fact]
        public void AcceptedRemoteRound_LetsTheCashierRemove()
        {
            var round = RemoteRound(true, out _);

            // Accepted ends the waiting state, so a plain Remove succeeds.
            Assert.True(round.Remove(round.Items.Single()));
        }

        [Fact]
        public void RemoveInvoiced_TakesThePartOffAndTheLineWhenNothingIsLeft()
        {
            var round = Build.Round();
            var product = Build.Product(1, 2m);
            var line = round.Add(product);
            round.ChangeQuantity(1, 3);

            Assert.True(round.Remove(new List<ITableItemModelDto> { Invoiced(1, 2) }, true));
            // 3 less 2 leaves 1, and 1 × 2 gives a total of 2.
            Assert.Equal(1m, line.Quantity);
            Assert.Equal(2m, line.Total);

            // Product 99 has no line, so the call returns false and the line of 1 stays.
            Assert.False(round.Remove(new List<ITableItemModelDto> { Invoiced(99, 1) }, true));

            Assert.True(round.Remove(new List<ITableItemModelDto> { Invoiced(1, 1) }, true));
            // 1 less 1 leaves 0, so the line goes and its product is reset.
            Assert.Empty(round.Items);
            Assert.False(product.IsSelected);
        }

        [Fact]
        public void LoadItems_RebuildsLinesFromStoredDtosAndTheCatalog()
        {
            var product = Build.Product(4, 9.99m);
            var catalog = new SquareCatalogTableModule
            {
                AllCatalog = new List<IProductTypeDTO>
                    { new ProductTypeDTO { ProductTypeID = 1, GenProducts = new List<IProductDTO> { product } } }
            };
            var stored = new List<ITableItemModelDto>
            {
                new TableItemModelDto { ProductId = 4, Price = 9.5m, Quantity = 2, DiscountInCurrency = 1m, IsSelected = true }
            };
            var round = Build.Round();

            round.LoadItems(stored, catalog);

            var line = Assert.Single(round.Items);
            Assert.Same(product, line.Product);
            Assert.Same(round, line.Parent);
            // The stored 9.5 wins over the catalog's 9.99, and 2 × 9.5 less the 1 cash discount
            // gives 18.
            Assert.Equal(9.5m, line.Price);
            Assert.Equal(2m, line.Quantity);
            Assert.Equal(1m, line.DiscountInCurrency);
            // DiscountInP stays 0 because the stored DTO does not set it.
            Assert.Equal(0, line.DiscountInP);
            Assert.Equal(18m, line.Total);
            Assert.True(line.IsSelected);
        }

        [Fact]
        public void Selection_RoundSelectsItsLinesEvenWhenMixed_AndADeselectedLineDeselectsTheRound()
        {
            var round = Build.Round();
            var a = round.Add(Build.Product(1, 2m));
            var b = round.Add(Build.Product(2, 3m));

            round.IsSelected = true;
            Assert.True(a.IsSelected && b.IsSelected);

            a.IsSelected = false;
            // The test expects deselecting one line to clear the round's selection while b keeps
            // its own.
            Assert.False(round.IsSelected);
            Assert.True(b.IsSelected);

            round.IsSelected = true;
            // With a and b mixed, selecting the round takes the second branch and selects both
            // again.
            Assert.True(a.IsSelected && b.IsSelected);
        }

        [Fact]
        public void Selection_LineOfAWaitingRemoteRoundStaysUnselected()
        {
            var round = RemoteRound(false, out _);

            round.IsSelected = true;

            // The test expects the line of a waiting remote round to stay unselected and the round
            // to fall back to unselected.
            Assert.False(round.Items.Single().IsSelected);
            Assert.False(round.IsSelected);
        }
    }
}
