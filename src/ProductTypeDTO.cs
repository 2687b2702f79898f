/*
 * A catalog group holding its products in GenProducts; the example and tests fill only its ID,
 * description and that list.
 */
using System.Collections.Generic;
using PosTables.Core.Interfaces;

namespace PosTables.Core
{
    public class ProductTypeDTO : IProductTypeDTO
    {
        public int ProductTypeID { get; set; }
        public IEnumerable<IProductDTO> GenProducts { get; set; }
        public string ProductTypeDesc { get; set; }
        public int NumberOfSelectedProducts { get; set; }
        public short DisplayPosition { get; set; }
        public string Color { get; set; }
    }
}
