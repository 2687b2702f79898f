/*
 * Extends the item DTO with its parent round, source product, edit flag, a Prism remove command
 * and UpdateTotal.
 */
using Prism.Commands;

namespace PosTables.Core.Interfaces
{
    public interface ITableItemModel : ITableItemModelDto
    {
        DelegateCommand RemoveSelf { get; set; }
       
        ITableRoundModel Parent { get; set; }
        
        IProductDTO Product { get; set; }

        bool EditEnabled { get; set; }

        void UpdateTotal();
    }
}
