/*
 * One order round: its Order value, UI selection and collapse flags, and item DTOs.
 */
using System.Collections.Generic;

namespace PosTables.Core.Interfaces
{
    public interface ITableRoundModelDto
    {
        int Order { get; set; }
        bool IsSelected { get; set; }
        bool IsCollapsed { get; set; }
        
        IEnumerable<ITableItemModelDto> Items { get; set; }
    }
}
