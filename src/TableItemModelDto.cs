/*
 * Holds a copy of an item's values with no rules and no recalculation: the copy constructor reads
 * ten interface properties from the source through Load, so Total, QuantityInt and
 * DiscountInformational keep whatever the source reported.
 */
using PosTables.Core.Interfaces;

namespace PosTables.Core
{
    public class TableItemModelDto : ITableItemModelDto
    {
        public TableItemModelDto()
        {
        }

        public TableItemModelDto(ITableItemModelDto copy)
        {
            Load(copy);
        }


        public int ProductId
        {
            get; set; 
        }

        public decimal Price
        {
            get; set;
        }

        public decimal Ddv
        {
            get; set;
        }

        public decimal Quantity
        {
            get; set;
        }

        public int QuantityInt
        {
            get; set;
        }

        public int DiscountInP
        {
            get; set;
        }

        public decimal DiscountInCurrency
        {
            get; set;
        }

        public decimal DiscountInformational
        {
            // Only Load sets this, so an object made with the parameterless constructor reports
            // zero here.
            get; private set;
        }

        public decimal Total
        {
            get; set;
        }

        public bool IsSelected
        {
            get; set;
        }

        /// <summary>
        /// Copying from a TableItemModel reads its Ddv getter, so the copy throws if that item
        /// lacks a tax table or a matching tax entry; the product object itself is not carried,
        /// only ProductId.
        /// </summary>
        private void Load(ITableItemModelDto copy)
        {
            IsSelected = copy.IsSelected;
            Ddv = copy.Ddv;
            Quantity = copy.Quantity;
            DiscountInCurrency = copy.DiscountInCurrency;
            DiscountInP = copy.DiscountInP;
            DiscountInformational = copy.DiscountInformational;
            Price = copy.Price;
            Total = copy.Total;
            QuantityInt = copy.QuantityInt;
            ProductId = copy.ProductId;
        }
    }
}
