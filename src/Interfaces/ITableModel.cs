using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RemoteTableServiceAdapter;
using Unity;

namespace PosTables.Core.Interfaces
{
    /// <summary>
    /// Live open table holding its order rounds; persisted through ITableModelDto.
    /// </summary>
    public interface ITableModel : ITableModelDto
    {
        IUnityContainer Container { get; set; }

        /// <summary>
        /// Round that new products are added to.
        /// </summary>
        ITableRoundModel CurrentRound { get; }

        ITableItemModel LastAdded { get; set; }

        bool RefreshFlag { get; set; }

        ObservableCollection<ITableRoundModel> Rounds { get; set; }

        /// <summary>
        /// TableList UI Grid selection
       /// </summary>
        bool IsSelected { get; set; }

        int DisplayPosition { get; set; }

        string Color { get; set; }

        /// <summary>
        /// OpenRounds and AllOpenItemsCount are derived from Rounds for display.
        /// </summary>
        int OpenRounds { get; }

        int AllOpenItemsCount { get; }

        /// <summary>
        /// True when at least one round came from a remote order.
        /// </summary>
        bool HasRemoteRounds { get; }

        string RemoteRoundStatusColor { get; }
        bool Loading { get; set; }

        Visibility ShowRemoteSyncBtn { get; set; }

        /// <summary>
        /// Returns false when no matching item exists to increment.
        /// </summary>
        bool IncrementQuantity(int productID);

        /// <summary>
        /// byRemote marks an add coming from a remote order.
        /// </summary>
        bool Add(IProductDTO prodToAdd, bool byRemote = false);

        /// <summary>
        /// Adds new order round on current table.
        /// </summary>
        void NewRound();

        /// <summary>
        /// Rebuilds rounds and items from stored data, resolving products through the catalog.
        /// </summary>
        void Load(ITableModelDto tableModelDto, SquareCatalogTableModule catalog);

        /// <summary>
        /// Remove only current round of order
        /// </summary>
        /// <param name="tableRoundModel"></param>
        /// <param name="byComplete"></param>
        bool Remove(TableRoundModel tableRoundModel, bool byComplete = false);

        /// <summary>
        /// Removes all rounds from the table.
        /// </summary>
        void Clear();

        /// <summary>
        /// Opened Table Transfered to Invoice 
        /// List should be removed from Db and UI
        /// </summary>
        /// <param name="tableRoundModel"></param>
        /// <param name="byComplete"></param>
        void Remove(List<ITableRoundModelDto> tableRoundModel, bool byComplete = false);


        /// <summary>
        /// Adds a round built from a remote order; returns false if not added.
        /// </summary>
        bool NewRemoteRound(IRemoteOrderWithStatus remoteOrder, SquareCatalogTableModule squareCatalog);
        bool RemoveRemoteRound(int remoteOrderRoundId);

        /// <summary>
        /// Open PopUp for Remote Update Notifications
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="remoteTablesService"></param>
        /// <param name="statusOnly"></param>
        void RemoteUpdateNotification(int? tableId, IRemoteTablesService remoteTablesService,
            bool statusOnly);

        /// <summary>
        /// Remote order status is waiting, make popup for table to remove it and proceed with command
        /// </summary>
        /// <param name="forOrder"></param>
        /// <param name="ContinueWith"></param>
        void RemoteOrderRemovePopUp(string forOrder, System.Action ContinueWith);
    }
}
