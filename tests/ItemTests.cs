/*
 * Checks a line's arithmetic, rounding, validation messages, tax lookup and remove command. Each
 * test builds the line through a container-resolved round, so it has its parent and tax table. It
 * then sets figures and reads Total, DiscountInformational, Ddv or the validation result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PosTables.Core.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// Quantity goes through ChangeQuantity, so a requested quantity below 1 leaves the line at
        /// 1.
        /// </summary>
        private static TableItemModel Line(decimal price, int quantity = 1)
        {
            var round = Build.Round();
            var line = (TableItemModel)round.Add(Build.Product(1, price));
            round.ChangeQuantity(1, quantity);
            return line;
        }

        [Fact]
        public void Total_ThreeAt4_99WithTenPercent_Is13_47()
        {
            var line = Line(4.99m, 3);

            line.DiscountInP = 10;

            // 3 × 4.99 = 14.97; 10 % of that is 1.497, shown as a 1.50 discount, and 14.97 − 1.50
            // = 13.47.
            Assert.Equal(13.47m, line.Total);
            Assert.Equal(1.50m, line.DiscountInformational);
        }

        [Fact]
        public void Total_CashDiscountComesOffTheLineAmount()
        {
            var line = Line(5m, 2);

            line.DiscountInCurrency = 1.5m;

            // 2 × 5 = 10, less the 1.5 cash discount, gives 8.5.
            Assert.Equal(8.5m, line.Total);
            Assert.Equal(1.5m, line.DiscountInformational);
        }

        [Fact]
        public void Total_BothDiscountsGiveMinusOne()
        {
            var line = Line(5m, 2);

            line.DiscountInP = 10;
            line.DiscountInCurrency = 1m;

            // A percentage and a cash discount together give the total −1, which the validator
            // reports as negative.
            Assert.Equal(-1m, line.Total);
            Assert.Equal(11m, line.DiscountInformational);
        }

        [Fact]
        public void PriceAndQuantity_RoundToTwoDecimals_AndQuantityIntDropsTheFraction()
        {
            var line = Line(1m);

            line.Price = 2.499m;
            line.Quantity = 1.204m;

            // 2.499 rounds to 2.50 and 1.204 to 1.20, and 2.50 × 1.20 = 3.00.
            Assert.Equal(2.50m, line.Price);
            Assert.Equal(1.20m, line.Quantity);
            Assert.Equal(3.00m, line.Total);
            line.Quantity = 2.75m;
            // QuantityInt truncates: 2.75 gives 2, not 3.
            Assert.Equal(2, line.QuantityInt);
        }

        [Fact]
        public void QuantityInt_SetAnnouncesQuantity()
        {
            var line = Line(2m);
            line.Quantity = 2.75m;
            var announced = new List<string>();
            line.PropertyChanged += (s, e) => announced.Add(e.PropertyName);

            line.QuantityInt = 3;

            // Setting QuantityInt 3 replaces 2.75, so the total is 3 × 2 = 6.
            Assert.Equal(3m, line.Quantity);
            Assert.Equal(6m, line.Total);
            Assert.Contains(nameof(TableItemModel.Quantity), announced);
        }

        [Fact]
        public void SelfValidate_GoodLinePasses_BadLinesGiveReadableMessages()
        {
            var line = Line(5m, 2);
            Assert.True(line.SelfValidate().IsValid);

            line.DiscountInP = 10;
            line.DiscountInCurrency = 1m;
            var both = line.SelfValidate().Errors.Select(x => x.ErrorMessage).ToList();
            Assert.Contains("The line total must not be negative; a line cannot have both a percentage and a cash discount.", both);
            Assert.Contains("A percentage discount cannot be given together with a cash discount.", both);
            Assert.Contains("A cash discount cannot be given together with a percentage discount.", both);

            // Each step clears the previous fault first, so only the rule under test fails; Single
            // shows a zero quantity breaks nothing else.
            line.DiscountInCurrency = 0m;
            line.DiscountInP = 150;
            Assert.Contains("The percentage discount must not be more than 100 %.",
                line.SelfValidate().Errors.Select(x => x.ErrorMessage));

            line.DiscountInP = 0;
            line.Quantity = 0;
            var error = Assert.Single(line.SelfValidate().Errors);
            Assert.Equal("The quantity must be greater than zero.", error.ErrorMessage);
        }

        [Fact]
        public void SelfValidateProperty_ChecksOnlyThatProperty()
        {
            var line = Line(5m, 2);
            line.DiscountInP = 10;
            line.DiscountInCurrency = 1m;

            // Quantity is valid on its own although the whole line is not.
            Assert.True(line.SelfValidateProperty(nameof(TableItemModel.Quantity)).IsValid);
            var errors = line.SelfValidateProperty(nameof(TableItemModel.DiscountInP)).Errors;
            Assert.All(errors, x => Assert.Equal(nameof(TableItemModel.DiscountInP), x.PropertyName));
            Assert.NotEmpty(errors);
        }

        [Fact]
        public void Ddv_ComesFromTheTaxTableByTheProductsDdvId_AndThrowsWithoutARate()
        {
            var line = Line(5m);

            Assert.Equal(22m, line.Ddv);
            line.Product.DdvID = 2;
            // The product is read at each access, so changing its DdvID changes the rate at once.
            Assert.Equal(9.5m, line.Ddv);

            line.Product.DdvID = 9;
            // No rate has DdvID 9 here, so reading Ddv throws.
            Assert.Throws<InvalidOperationException>(() => line.Ddv);
        }

        [Fact]
        public void RemoveSelf_TakesTheLineOffOnlyWhileEditEnabled()
        {
            var round = Build.Round();
            var line = round.Add(Build.Product(1, 2m));

            // EditEnabled is off by default, so this does nothing.
            line.RemoveSelf.Execute();
            Assert.Single(round.Items);

            line.EditEnabled = true;
            line.RemoveSelf.Execute();
            Assert.Empty(round.Items);
        }
    }
}
