/*
 * Keeps one round of a table's order as bindable lines, one per product. Add, IncrementQuantity
 * and ChangeQuantity create a line or change its quantity. The removals take lines off, reset
 * their products and toggle the parent table's RefreshFlag. A round carrying a remote order not
 * yet accepted refuses every cashier removal except one with byComplete set. LoadItems rebuilds
 * lines from stored DTOs and a catalog, and selection set on the round spreads to its lines. New
 * lines are resolved from the injected Container, so a round must come from a container before it
 * can create lines.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using PosTables.Core.Interfaces;
using RemoteTableServiceAdapter;
using Unity;
using Unity.Interception.Utilities;

namespace PosTables.Core
{
    /// <summary>
    /// One order round of a table. The table resolves it from its container, and the round
    /// resolves its lines from the same container so each line gets its validator and tax table.
    /// </summary>
    public class TableRoundModel : ITableRoundModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IUnityContainer _container;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _order;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isSelected;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isCollapsed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ITableModel _parent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IRemoteOrderWithStatus _remoteOrder;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObservableCollection<ITableItemModel> _items = new ObservableCollection<ITableItemModel>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Unity sets this to the container resolving the round, which is where the line
        /// registration is found.
        /// </summary>
        [Unity.Dependency]
        public IUnityContainer Container
        {
            get => _container;
            set
            {
                if (Equals(_container, value)) return;
                _container = value;
                OnPropertyChanged();
            }
        }

        public int Order
        {
            get => _order;
            set
            {
                if (_order == value) return;
                _order = value;
                OnPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                // Lines are brought into step before PropertyChanged, so listeners see the round
                // and its lines in the new state.
                OnIsSelectedChanged();
                OnPropertyChanged();
            }
        }

        public bool IsCollapsed
        {
            get => _isCollapsed;
            set
            {
                if (_isCollapsed == value) return;
                _isCollapsed = value;
                OnPropertyChanged();
            }
        }

        public ITableModel Parent
        {
            get => _parent;
            set
            {
                if (Equals(_parent, value)) return;
                _parent = value;
                OnPropertyChanged();
            }
        }

        public IRemoteOrderWithStatus RemoteOrder
        {
            get => _remoteOrder;
            set
            {
                if (Equals(_remoteOrder, value)) return;
                _remoteOrder = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ITableItemModel> Items
        {
            get => _items;
            set
            {
                if (Equals(_items, value)) return;
                _items = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The DTO view hands out the live collection; assigning wraps the given lines in a new
        /// ObservableCollection through Items, and any element that is not an ITableItemModel
        /// throws InvalidCastException.
        /// </summary>
        IEnumerable<ITableItemModelDto> ITableRoundModelDto.Items
        {
            get { return this.Items; }
            set
            {
                if (Equals(this.Items, value)) return;
                this.Items = new ObservableCollection<ITableItemModel>(value.Cast<ITableItemModel>());
            }
        }

        /// <summary>
        /// A remote order not yet accepted: its lines are not the cashier's to take off.
        /// </summary>
        private bool IsWaitingRemote
        {
            get { return this.RemoteOrder != null && !this.RemoteOrder.Accepted; }
        }

        public ITableItemModel Add(IProductDTO prodToAdd)
        {
            // Lines match by ProductId, so a second add of a product raises the existing line to 2
            // and keeps the price and discounts copied the first time.
            var item = this.Items.FirstOrDefault(x => x.ProductId == prodToAdd.ProductID);
            if (item != null)
            {
                item.Quantity = item.Quantity + 1;
            }
            else
            {
                // A new line gets its parent and product before its figures, and Quantity last.
                item = this.Container.Resolve<ITableItemModel>();
                item.Parent = this;
                item.Product = prodToAdd;
                item.ProductId = prodToAdd.ProductID;
                item.Price = prodToAdd.Price;
                item.DiscountInP = prodToAdd.Sale;
                item.DiscountInCurrency = prodToAdd.SaleInCurrency;
                item.Quantity = 1;
                this.Items.Add(item);
            }

            prodToAdd.IsSelected = true;
            return item;
        }

        public bool IncrementQuantity(int productID)
        {
            var item = this.Items.FirstOrDefault(x => x.ProductId == productID);
            // No line for the product means false; there is no upper limit.
            if (item == null) return false;
            item.Quantity = item.Quantity + 1;
            return true;
        }

        /// <summary>
        /// Below 1 is refused, as the validator refuses a quantity of zero or less.
        /// </summary>
        public bool ChangeQuantity(int productID, int quantity)
        {
            var item = this.Items.FirstOrDefault(x => x.ProductId == productID);
            // For example ChangeQuantity(id, 0) returns false and leaves the line's quantity as it
            // was.
            if (item == null || quantity < 1) return false;
            item.Quantity = quantity;
            return true;
        }

        public bool Remove(ITableItemModel toRemove)
        {
            if (IsWaitingRemote) return false;
            return RemoveItem(toRemove);
        }

        public bool RemoveAll()
        {
            if (IsWaitingRemote) return false;
            // Each product is reset before the collection is cleared, and the table is refreshed
            // once; unlike the DTO removal, the emptied round is not taken off its table.
            this.Items.ForEach(ResetProduct);
            this.Items.Clear();
            RefreshParent();
            return true;
        }

        /// <summary>
        /// Each DTO's quantity comes off the line of its product; a line with nothing left leaves,
        /// and a round with no line left leaves its table. Lines handled before an unmatched DTO
        /// stay changed.
        /// </summary>
        public bool Remove(IEnumerable<ITableItemModelDto> toRemove, bool byComplete = false)
        {
            // byComplete skips the waiting-remote check, which is how the lines of an unaccepted
            // remote order can still be taken off.
            if (!byComplete && IsWaitingRemote) return false;
            foreach (var itemDto in toRemove)
            {
                var item = this.Items.FirstOrDefault(x => x.ProductId == itemDto.ProductId);
                // Returns false at the first DTO with no matching line, before the empty-round
                // check below.
                if (item == null) return false;
                // For example 3 less 2 leaves a line of 1; taking as much or more leaves 0 or
                // below and the line goes.
                item.Quantity = item.Quantity - itemDto.Quantity;
                if (item.Quantity <= 0)
                    RemoveItem(item);
            }

            // An empty list on an already empty round also reaches this and asks the table to drop
            // it, passing byComplete on.
            if (!this.Items.Any())
                this.Parent?.Remove(this, byComplete);
            return true;
        }

        public void LoadItems(IEnumerable<ITableItemModelDto> items, SquareCatalogTableModule catalog)
        {
            foreach (var itemDto in items)
            {
                var item = this.Container.Resolve<ITableItemModel>();
                item.Parent = this;
                // First throws InvalidOperationException for a product not in the catalog; lines
                // added before it stay.
                item.Product = catalog.AllItems.First(x => x.ProductID == itemDto.ProductId);
                item.ProductId = itemDto.ProductId;
                // Price and discounts come from the stored DTO, not from the catalog product, so a
                // line keeps the figures it was stored with.
                item.Price = itemDto.Price;
                item.DiscountInP = itemDto.DiscountInP;
                item.DiscountInCurrency = itemDto.DiscountInCurrency;
                item.Quantity = itemDto.Quantity;
                item.IsSelected = itemDto.IsSelected;
                // Lines are appended without merging, so loading into a round that already has a
                // line for the product gives two.
                this.Items.Add(item);
            }
        }

        public void UpdateItems()
        {
            // Every total is recomputed before Items is announced once for the lot.
            this.Items.ForEach(x => x.UpdateTotal());
            OnPropertyChanged(nameof(Items));
        }

        /// <summary>
        /// Same rule as the table's: if every line is in the opposite state, all follow this
        /// round; otherwise only a selection propagates.
        /// </summary>
        public void OnIsSelectedChanged()
        {
            // For example with line a selected and b not, selecting the round fails this test and
            // the second branch selects both; deselecting it leaves a mixed round untouched. An
            // empty round passes All and changes nothing.
            if (this.Items.All(x => x.IsSelected == (!this.IsSelected)))
            {
                this.Items.ForEach(x => x.IsSelected = this.IsSelected);
                return;
            }

            if (this.IsSelected) this.Items.ForEach(x => x.IsSelected = true);
        }

        private bool RemoveItem(ITableItemModel toRemove)
        {
            // A line not in this round returns false and neither resets its product nor refreshes
            // the table.
            if (!this.Items.Remove(toRemove)) return false;
            ResetProduct(toRemove);
            RefreshParent();
            return true;
        }

        /// <summary>
        /// A line that leaves resets its product as NewRound resets the products of the outgoing
        /// round.
        /// </summary>
        private static void ResetProduct(ITableItemModel item)
        {
            // The product is the same object the line was built from, so the catalog's instance is
            // cleared too.
            item.Product.IsSelected = false;
            item.Product.Quantity = 0;
        }

        /// <summary>
        /// The table's counts are computed, so toggling its RefreshFlag announces them.
        /// </summary>
        private void RefreshParent()
        {
            if (this.Parent != null)
                this.Parent.RefreshFlag = !this.Parent.RefreshFlag;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
