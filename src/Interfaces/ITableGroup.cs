/*
 * Named, coloured group of table models, with a display position and selection flag.
 */
using System.Collections.Generic;

namespace PosTables.Core.Interfaces
{
    public interface ITableGroup
    {
        string Name { get; set; }

        List<ITableModel> Tables { get; set; }

        string Color { get; set; }

        int DisplayPosition { get; set; }

        bool IsSelected { get; set; }
    }
}
