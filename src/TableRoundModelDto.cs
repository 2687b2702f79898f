/*
 * Storable snapshot of a round: Order, the two flags and its lines as TableItemModelDto objects,
 * taken by the copy constructor through Load.
 */
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using PosTables.Core.Interfaces;

namespace PosTables.Core
{
    public class TableRoundModelDto : ITableRoundModelDto
    {
        public TableRoundModelDto()
        {
        }

        public TableRoundModelDto(ITableRoundModelDto copy)
        {
            Load(copy);
        }

        public int Order { get; set; }

        public bool IsSelected { get; set; }

        public bool IsCollapsed { get; set; }

        /// <summary>
        /// Ignored by LiteDB so only ItemsDto is stored; the setter casts, so assigning anything
        /// not an IEnumerable of TableItemModelDto throws.
        /// </summary>
        [BsonIgnore]
        public IEnumerable<ITableItemModelDto> Items
        {
            get { return ItemsDto; }
            set { ItemsDto = (IEnumerable<TableItemModelDto>) value; }
        }
        /// <summary>
        /// Only this list is stored; Items reads and writes it.
        /// </summary>
        public IEnumerable<TableItemModelDto> ItemsDto { get; set; }

        public void Load(ITableRoundModelDto source)
        {
            Order = source.Order;
            IsSelected = source.IsSelected;
            IsCollapsed = source.IsCollapsed;
            // ToList yields a List of TableItemModelDto, which passes the cast in the Items
            // setter; a null source.Items throws.
            Items = source.Items.Select(x => new TableItemModelDto(x)).ToList();
        }
    }
}
