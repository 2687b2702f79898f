using System;
using System.Collections.Generic;
using Prism.Commands;

namespace PosTables.Core.Interfaces
{
    /// <summary>
    /// View-model contract for the table list: groups, open tables, selection and remote refresh.
    /// </summary>
    public interface ITableCatalog
    {
        /// <summary>
        /// Input for loading tables and asociated stuff
        /// </summary>
        ITablePersistenceService Service { get; set; }
        /// <summary>
        /// Set once Load has filled the groups and open tables.
        /// </summary>
        bool Loaded { get; set; }
        DelegateCommand FilterTablesCmd { get; set; }
        DelegateCommand AddRoundCmd { get; set; }
        DelegateCommand SaveTableCmd { get; set; }
        /// <summary>
        /// quick access to open tables dictionary<tableID, Model>
        /// </summary>
        Dictionary<int, ITableModel> AllTables { get; set; }
        /// <summary>
        /// Groups of tables as shown to the user; each table should also appear in AllTables when
        /// open.
        /// </summary>
        List<ITableGroup> TableGroups { get; set; }
        ITableGroup SelectedGroup { get; set; }
        ITableModel SelectedTable { get; set; }
        string SearchText { get; set; }
        /// <summary>
        /// True if should update/refresh open tables
        /// </summary>
        bool RemoteUpdates { get; set; }
        /// <summary>
        /// Update UI flag on catalog active
        /// </summary>
        bool Active { get; set; }
        /// <summary>
        /// External method / delegate
        /// </summary>
        Action SelectedTableChanged { get; set; }
        /// <summary>
        /// Loads Catalog for Tables/Groups/Products
        /// </summary>
        void Load();
        /// <summary>
        /// Notify about table catalog change outside UI
        /// </summary>
        void OnSelectedTableChanged();
        /// <summary>
        /// Refreshes the selected group's table list after tables change.
        /// </summary>
        void UpdateOpenGroup();
        /// <summary>
        /// Reloads open tables from remote orders; RemoteUpdates and Active decide whether this
        /// should run.
        /// </summary>
        void RemoteUpdate();
        /// <summary>
        /// SetRemoteTrigger and RemoveRemoteTrigger start and stop the remote refresh.
        /// </summary>
        void SetRemoteTrigger();
        void RemoveRemoteTrigger();
        /// <summary>
        /// Deselect table
        /// </summary>
        void ClearSelectedTable();
    }
}
