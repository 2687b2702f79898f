using System.Collections.Generic;
using LiteDB;

namespace PosTables.Core.Interfaces
{
    /// <summary>
    /// Model rounds are grouped by this class for data transfer
    /// </summary>
    public interface ITableModelDto
    {
        /// <summary>
        /// Table number / id
        /// </summary>
        [BsonId]
        int Number { get; set; }

        /// <summary>
        /// Order rounds of the table, each with its items.
        /// </summary>
        IEnumerable<ITableRoundModelDto> Rounds { get; set; }
    }
}
