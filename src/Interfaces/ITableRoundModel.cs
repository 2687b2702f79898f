using System.Collections.ObjectModel;
using System.ComponentModel;
using RemoteTableServiceAdapter;

namespace PosTables.Core.Interfaces
{
    /// <summary>
    /// Live order round of a table, raising change notifications for the UI.
    /// </summary>
    public interface ITableRoundModel : ITableRoundModelDto, INotifyPropertyChanged
    {
        ITableModel Parent { get; set; }

        ObservableCollection<ITableItemModel> Items { get; set; }

        /// <summary>
        /// May be empty meaning it's a local order round.
        /// If not, is set to remote and complies with it rules.
        /// </summary>
        IRemoteOrderWithStatus RemoteOrder { get; set; }

        /// <summary>
        /// Returns false when no item for the product is in this round.
        /// </summary>
        bool IncrementQuantity(int productID);

        /// <summary>
        /// Returns the created or updated item.
        /// </summary>
        ITableItemModel Add(IProductDTO prodToAdd);

        bool Remove(ITableItemModel toRemove);

        /// <summary>
        /// Rebuilds items from stored data, matching products in the catalog.
        /// </summary>
        void LoadItems(System.Collections.Generic.IEnumerable<ITableItemModelDto> items, SquareCatalogTableModule catalog);

        /// <summary>
        /// Returns false when items cannot be removed, such as under remote-round rules.
        /// </summary>
        bool RemoveAll();

        void UpdateItems();

        /// <summary>
        /// Removing Round items takes into account RemoteRound-to-cashier rules
        /// if value is true, will remove regardless.
        /// </summary>
        /// <param name="toRemove"></param>
        /// <param name="byComplete"></param>
        bool Remove(System.Collections.Generic.IEnumerable<ITableItemModelDto> toRemove, bool byComplete = false);

        /// <summary>
        /// Sets an item's quantity by product; false if not found or refused.
        /// </summary>
        bool ChangeQuantity(int productID, int quantity);
    }
}
