/*
 * Settable product data: identity, selection flag, quantity and price, a byte Sale beside a
 * decimal SaleInCurrency, a DdvID key, search and display text, colour and unit fields.
 */
namespace PosTables.Core.Interfaces
{
    public interface IProductDTO
    {
        int ProductID { get; set; }
        bool IsSelected { get; set; }
        decimal Quantity { get; set; }
        byte Sale { get; set; }
        decimal SaleInCurrency { get; set; }
        decimal Price { get; set; }
        /// <summary>
        /// Same short key type as ITax.DdvID.
        /// </summary>
        short DdvID { get; set; }
        string SearchName { get; set; }
        string Color { get; set; }
        string ProductName { get; set; }
        string ProductNumber { get; set; }
        int UnitId { get; set; }
        string Unit { get; set; }
        int UnitBaseMultip { get; set; }
    }
}
