/*
 * Links open-table data to invoicing by holding round DTOs, rounds marked for removal, grouped
 * item DTOs, the nullable source table and completing invoice id, flags, and its own persistence
 * service, with methods to load, persist, clear and close by invoice.
 */
using System.Collections.Generic;

namespace PosTables.Core.Interfaces
{
    public interface ITableToInvoiceLinker
    {
        List<ITableRoundModelDto> RoundModelDtos { get; set; }

        List<ITableRoundModelDto> ToRemoveDtos { get; set; }

        ITablePersistenceService PersistenceService { get; set; }

        int? CompletedByInvoiceId { get; set; }

        List<TableLinkerItemDto> GroupedItemsDtos { get; set; }

        bool Completed { get; set; }

        int? SourceTable { get; set; }

        bool HasRemotes { get; set; }

        bool ItaPrint { get; set; }

        bool LoadTable(int number, List<ITableRoundModelDto> rounds);
        void CloseByInvoice(int invoiceId, List<TableLinkerItemDto> onSavedInvoice);

        void Clear();
        void Persist();
        void ClearTable(ITableModel tab);
        void Load();

    }
}
