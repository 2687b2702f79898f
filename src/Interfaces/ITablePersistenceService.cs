using System.Collections.Generic;

namespace PosTables.Core.Interfaces
{
    /// <summary>
    /// Storage for table layout, open tables and the table-to-invoice link.
    /// </summary>
    public interface ITablePersistenceService
    {
        List<ITableGroup> GetTableCatalog();

        List<ITableModelDto> GetTableOpenTables();

        /// <summary>
        /// Adds Updates Table
        /// </summary>
        /// <returns>true if success</returns>
        bool SaveTable(ITableModelDto tableModel);

        /// <summary>
        /// Closes the open table with this number.
        /// </summary>
        bool CloseTable(int number);

        /// <summary>
        /// Removes stored history older than the given number of days.
        /// </summary>
        void ClearHistory(int days);

        bool RemoveTable(int selectedTableNumber);

        ITableModelDto GetTable(int selectedTableNumber);

        /// <summary>
        /// Linker used by Invoice module to get table data
        /// </summary>
        /// <param name="toSave"></param>
        bool SaveTableLink(ITableToInvoiceLinker toSave);

        /// <summary>
        /// Only one link is kept; ClearTableLink discards it after the invoice is done.
        /// </summary>
        ITableToInvoiceLinker GetTableLink();

        void ClearTableLink();
    }
}
