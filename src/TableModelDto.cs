/*
 * Holds a table number and its rounds for LiteDB, keyed by the number and storing rounds through
 * the concrete RoundsDto list behind the interface-typed Rounds view.
 */
using System.Collections.Generic;
using LiteDB;
using System.Linq;
using PosTables.Core.Interfaces;

namespace PosTables.Core
{
    public class TableModelDto : ITableModelDto
    {
        public TableModelDto()
        {
        }

        public TableModelDto(ITableModelDto copy)
        {
            Load(copy);
        }

        [BsonId]
        public int Number { get; set; }

        [BsonIgnore]
        public IEnumerable<ITableRoundModelDto> Rounds
        {
            get { return RoundsDto; }
            set { RoundsDto = (IEnumerable<TableRoundModelDto>) value; }
        }
        public IEnumerable<TableRoundModelDto> RoundsDto { get; set; }

        public void Load(ITableModelDto source)
        {
            Number = source.Number;
            // Converting each round to TableRoundModelDto first lets the Rounds setter's cast
            // succeed.
            Rounds = source.Rounds.Select(x => new TableRoundModelDto(x)).ToList();
        }
    }
}
