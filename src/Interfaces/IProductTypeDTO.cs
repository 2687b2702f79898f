using System.Collections.Generic;

namespace PosTables.Core.Interfaces
{
    /// <summary>
    /// Interface za klas odg. podatkom o vrsti kateroriji artikla
    /// </summary>
    public interface IProductTypeDTO
    {
        /// <summary>
        /// A product category grouping the products shown together in the catalog.
        /// </summary>
        int ProductTypeID { get; set; }
        IEnumerable<IProductDTO> GenProducts { get; set; }
        string ProductTypeDesc { get; set; }
        /// <summary>
        /// Count of products in this category currently marked as selected.
        /// </summary>
        int NumberOfSelectedProducts { get; set; }
        short DisplayPosition { get; set; }
        string Color { get; set; }
    }
}
