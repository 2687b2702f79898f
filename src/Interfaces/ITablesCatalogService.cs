/*
 * Edits the table catalog through group and table template DTOs; add, remove and reset calls
 * report success as bool, while GetNextTabNumber, AnyTable and NoOpenTable answer lookups over
 * tables.
 */
using System.Collections.Generic;

namespace PosTables.Core.Interfaces
{
    public interface ITablesCatalogService
    {
        bool AddGroup(TableGroupDto tableGroupDto, string origName);

        List<TableGroupDto> GetGroups();
        
        bool RemoveGroup(TableGroupDto tableGroupDto);

        int GetNextTabNumber();

        bool RemoveTableFromGroup(TableTemplateDto selectedTable, string selectedTableOrigGroupName);

        bool AddTable(TableTemplateDto selectedTable, string groupName);

        bool RemoveTable(int selectedTableNumber, string selectedTableGroupName);

        bool ResetToDefaults();

        bool AnyTable(int number);

        bool NoOpenTable();
    }
}
