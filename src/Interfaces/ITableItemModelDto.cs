/*
 * Data for one ordered product line; Ddv and DiscountInformational have no setter here, so callers
 * of this contract can only read them.
 */
namespace PosTables.Core.Interfaces
{
    public interface ITableItemModelDto
    {
        int ProductId { get; set; }

        decimal Price { get; set; }

        decimal Ddv { get; }

        decimal Quantity { get; set; }

        int QuantityInt { get; set; }

        int DiscountInP { get; set; }

        decimal DiscountInCurrency { get; set; }

        decimal DiscountInformational { get; }

        decimal Total { get; set; }

        bool IsSelected { get; set; }
    }
}
