/*
 * Catalog product that rounds turn into lines: a new line copies its Price, Sale and
 * SaleInCurrency, lines match on ProductID, DdvID picks the tax rate, and a line leaving clears
 * IsSelected and Quantity.
 */
using PosTables.Core.Interfaces;

namespace PosTables.Core
{
    public class ProductDTO : IProductDTO
    {
        public int ProductID { get; set; }
        public bool IsSelected { get; set; }
        public decimal Quantity { get; set; }
        public byte Sale { get; set; }
        public decimal SaleInCurrency { get; set; }
        public decimal Price { get; set; }
        public short DdvID { get; set; }
        public string SearchName { get; set; }
        public string Color { get; set; }
        public string ProductName { get; set; }
        public string ProductNumber { get; set; }
        public int UnitId { get; set; }
        public string Unit { get; set; }
        public int UnitBaseMultip { get; set; }
    }
}
