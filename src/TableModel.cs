/*
 * Holds one table's order rounds as an observable collection for WPF binding and keeps
 * CurrentRound pointing at the round that new products go into. Load rebuilds the rounds from a
 * DTO, Add and NewRound grow them locally, and NewRemoteRound turns a remote order into a round
 * that RemoteUpdateNotification later refreshes on the UI dispatcher. Rounds are created through
 * the injected Unity container, so Container must be set before Load, NewRound or removal of a
 * remote round. Computed properties such as HasOpenRounds and AllOpenItemsCount raise no
 * notifications of their own; mutating methods toggle RefreshFlag to announce them. A confirm
 * pop-up keeps a pending removal action until one of its two commands runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using NLog;
using PosTables.Core.Interfaces;
using Prism.Commands;
using RemoteTableServiceAdapter;
using Unity;
using Unity.Interception.Utilities;
using Unity.Resolution;

namespace PosTables.Core
{
    public class TableModel : ITableModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IUnityContainer _container;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isSelected;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _displayPosition;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _color;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _loading;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Visibility _showRemoteSyncBtn = Visibility.Collapsed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _number;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObservableCollection<ITableRoundModel> _rounds = new ObservableCollection<ITableRoundModel>();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ITableRoundModel _currentRound;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _refreshFlag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ITableItemModel _lastAdded;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DelegateCommand _doTableRemoveRemoteOrderCmd;
        /// <summary>
        /// Pending action set by RemoteOrderRemovePopUp; it is run at most once by
        /// DoTableRemoveRemoteOrderCmd and is dropped when either pop-up command clears the state.
        /// </summary>
        private Action _removeRemoteOrderAction;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _remoteOrderToRemoveStr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _popUpConfirmRemoveRemoteOrder;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DelegateCommand _closeTableRemoveRemoteOrderPopUpCmd;
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public TableModel()
        {
            // Runs the pending action and then clears the pop-up, so a second press finds a null
            // action and does nothing.
            this.DoTableRemoveRemoteOrderCmd = new DelegateCommand(() =>
            {
                this._removeRemoteOrderAction?.Invoke();
                ClearRemoveRemoteOrderPopUp();
            });

            this.CloseTableRemoveRemoteOrderPopUpCmd = new DelegateCommand(ClearRemoveRemoteOrderPopUp);
        }

        /// <summary>
        /// True only when at least one round holds an item; empty rounds do not count, which
        /// differs from OpenRounds.
        /// </summary>
        public bool HasOpenRounds
        {
            get
            {
                return this.Rounds.Any(x => x.Items.Any());
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set by Unity property injection; used to resolve new round models and the remote tables
        /// service.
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

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                // Round selection is synced before listeners hear about the table's own change.
                OnIsSelectedChanged();
                OnPropertyChanged();
            }
        }

        public int DisplayPosition
        {
            get => _displayPosition;
            set
            {
                if (_displayPosition == value) return;
                _displayPosition = value;
                OnPropertyChanged();
            }
        }

        public string Color
        {
            get => _color;
            set
            {
                if (string.Equals(_color, value, StringComparison.Ordinal)) return;
                _color = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// While Loading, "Transparent" is returned so the status is not computed from half-built
        /// rounds.
        /// </summary>
        public string RemoteRoundStatusColor
        {
            get
            {
                return this.Loading ? "Transparent" : GetLowestRemoteRoundStatus();
            }
        }
        public bool Loading
        {
            get => _loading;
            set
            {
                if (_loading == value) return;
                _loading = value;
                // Both RemoteRoundStatusColor and HasRemoteRounds read Loading, so they are
                // re-announced whenever it flips.
                OnPropertyChanged("RemoteRoundStatusColor");
                OnPropertyChanged("HasRemoteRounds");
                OnPropertyChanged();
            }
        }

        public Visibility ShowRemoteSyncBtn
        {
            get => _showRemoteSyncBtn;
            set
            {
                if (_showRemoteSyncBtn == value) return;
                _showRemoteSyncBtn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Rebuilds all rounds in ascending Order, with Loading true during the rebuild. For DTO
        /// orders 3, 1, 2 the rounds are added as 1, 2, 3 and CurrentRound becomes the round with
        /// order 3. An empty DTO leaves CurrentRound null, so UpdateItems is skipped.
        /// </summary>
        public void Load(ITableModelDto tableModelDto, SquareCatalogTableModule catalog)
        {
            this.Loading = true;

            this.Rounds.Clear();
            foreach (var roundModelDto in tableModelDto.Rounds.OrderBy(x => x.Order).ToList())
            {
                var newRound = this.Container.Resolve<ITableRoundModel>();
                newRound.Parent = this;
                newRound.IsCollapsed = roundModelDto.IsCollapsed;
                newRound.Order = roundModelDto.Order;
                newRound.LoadItems(roundModelDto.Items, catalog);
                this.Rounds.Add(newRound);
            }

            this.CurrentRound = this.Rounds.LastOrDefault();
            this.Loading = false;
            // UpdateItems runs only after Loading is false, so dependent status values are not
            // masked as "Transparent".
            this.CurrentRound?.UpdateItems();
            RefreshFlag = !this.RefreshFlag;
        }

        /// <summary>
        /// Returns the result of the collection removal, yet the remote handling below still runs
        /// when the round was not in Rounds. CurrentRound falls back to the last remaining round,
        /// or null when none is left.
        /// </summary>
        public bool Remove(TableRoundModel tableRoundModel, bool byComplete = false)
        {
            var res = this.Rounds.Remove(tableRoundModel);
            this.CurrentRound = this.Rounds.LastOrDefault();
            if (tableRoundModel.RemoteOrder != null)
            {
                var tablesService = Container.Resolve<IRemoteTablesService>();
                // A missing remote service throws even when byComplete is false; the order is
                // completed remotely only with byComplete.
                if (tablesService == null) throw new Exception("Remote service not found");
                if (byComplete)
                    tablesService.CompleteOrder(tableRoundModel.RemoteOrder.OrderKey);
            }
            RefreshFlag = !this.RefreshFlag;
            return res;
        }

        public void Clear()
        {
            // Iterates a copy, so the loop is unaffected by any change to Rounds during RemoveAll.
            foreach (var roundModel in this.Rounds.ToList())
                roundModel.RemoveAll();
            this.Rounds.Clear();
            this.CurrentRound = null;
            RefreshFlag = !this.RefreshFlag;
        }

        /// <summary>
        /// Each DTO round is matched by Order and asked to remove its items. A missing round or a
        /// false result throws at once, leaving rounds handled earlier already changed and
        /// RefreshFlag untoggled.
        /// </summary>
        public void Remove(List<ITableRoundModelDto> tableRoundModel, bool byComplete = false)
        {
            foreach (var roundModelDto in tableRoundModel)
            {
                var res = this.Rounds.FirstOrDefault(x => x.Order == roundModelDto.Order)?.Remove(roundModelDto.Items,
                    byComplete);
                if (res == null || res == false)
                    throw new Exception("Updating Table From TabToInvLinker failed Round:" + roundModelDto.Order +
                                        " Not found");
            }

            RefreshFlag = !this.RefreshFlag;
        }

        public int Number
        {
            get => _number;
            set
            {
                if (_number == value) return;
                _number = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The getter exposes the same collection. The setter casts to
        /// List&lt;ITableRoundModel&gt;, so any other sequence type throws an InvalidCastException,
        /// and the list is copied into a new ObservableCollection.
        /// </summary>
        IEnumerable<ITableRoundModelDto> ITableModelDto.Rounds
        {
            get { return this.Rounds; }
            set
            {
                if (Equals(this.Rounds, value)) return;
                this.Rounds = new ObservableCollection<ITableRoundModel>((List<ITableRoundModel>)value);
                OnPropertyChanged("PosTables.Core.Interfaces.ITableModelDto.Rounds");
            }
        }

        /// <summary>
        /// Replacing the collection re-announces every property derived from it. CurrentRound is
        /// not updated here and can still point into the old collection.
        /// </summary>
        public ObservableCollection<ITableRoundModel> Rounds
        {
            get => _rounds;
            set
            {
                if (Equals(_rounds, value)) return;
                _rounds = value;
                OnPropertyChanged("HasOpenRounds");
                OnPropertyChanged("RemoteRoundStatusColor");
                OnPropertyChanged("PosTables.Core.Interfaces.ITableModelDto.Rounds");
                OnPropertyChanged(nameof(OpenRounds));
                OnPropertyChanged(nameof(AllOpenItemsCount));
                OnPropertyChanged(nameof(HasRemoteRounds));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only this class moves CurrentRound; Load, Remove, Clear and NewRound each set it to the
        /// newest round or null.
        /// </summary>
        public ITableRoundModel CurrentRound
        {
            get => _currentRound;
            private set
            {
                if (Equals(_currentRound, value)) return;
                _currentRound = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike Add, this does not create a round; with no current round it throws.
        /// </summary>
        public bool IncrementQuantity(int productID)
        {
            if (this.CurrentRound==null) throw new Exception("Increment product quantity when CurrentRound null");
            return this.CurrentRound.IncrementQuantity(productID);
        }

        /// <summary>
        /// Counts every round, including empty ones.
        /// </summary>
        public int OpenRounds
        {
            get
            {
                return this.Rounds.Count;
            }
        }
        public int AllOpenItemsCount
        {
            get
            {
                return this.Rounds.Sum(x => x.Items.Count);
            }
        }

        public bool HasRemoteRounds
        {
            get
            {
                // Reports false during Load even when remote rounds exist.
                return (!this.Loading) && this.Rounds.Any(x => x.RemoteOrder != null);
            }
        }

        /// <summary>
        /// A local add into a round tied to a remote order first starts a new round, so local
        /// products are kept out of remote rounds. remoteAdd bypasses that so NewRemoteRound can
        /// fill its own round. The return value tells whether the round produced an item.
        /// </summary>
        public  bool Add(IProductDTO prodToAdd, bool remoteAdd = false)
        {
            if (CurrentRound == null || ((!remoteAdd) && CurrentRound.RemoteOrder != null))
                NewRound();

            LastAdded = CurrentRound.Add(prodToAdd);
            RefreshFlag = !this.RefreshFlag;
            return (LastAdded != null);
        }

        /// <summary>
        /// The stored value has no meaning; toggling it is how mutating methods make the UI re-read
        /// the computed properties listed in the setter.
        /// </summary>
        public bool RefreshFlag
        {
            get => _refreshFlag;
            set
            {
                if (_refreshFlag == value) return;
                _refreshFlag = value;
                OnPropertyChanged("HasOpenRounds");
                OnPropertyChanged("RemoteRoundStatusColor");
                OnPropertyChanged(nameof(OpenRounds));
                OnPropertyChanged(nameof(AllOpenItemsCount));
                OnPropertyChanged(nameof(HasRemoteRounds));
                OnPropertyChanged();
            }
        }

        public ITableItemModel LastAdded
        {
            get => _lastAdded;
            set
            {
                if (Equals(_lastAdded, value)) return;
                _lastAdded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts a round, attaches the remote order and copies each remote product from the
        /// catalog by ProductID. A missing product, a price different from the catalog price, a
        /// failed add or a failed quantity change aborts the whole order. The failure is logged,
        /// the round is discarded and false is returned.
        /// </summary>
        public bool NewRemoteRound(IRemoteOrderWithStatus remoteOrder, SquareCatalogTableModule squareCatalog)
        {
            NewRound();
            CurrentRound.RemoteOrder = remoteOrder;
            try
            {
                foreach (var product in CurrentRound.RemoteOrder.RemoteProducts)
                {
                    var databaseProduct =
                        squareCatalog.AllItems.FirstOrDefault(x =>
                            x.ProductID == product.Id);

                    if (databaseProduct == null)
                        throw new Exception($"Remote Product with id:{product.Id} not found  OrderKey:{remoteOrder.OrderKey}");
                    if (databaseProduct.Price !=
                        product.Price) throw new Exception("Remote Price miss-match OrderKey:" + remoteOrder.OrderKey);
                    // remoteAdd is true so Add keeps using this round instead of opening a new one
                    // because RemoteOrder is set.
                    if (!Add(databaseProduct, true)) throw new Exception("Remote product add fail OrderKey:" + remoteOrder.OrderKey);
                    if(!CurrentRound.ChangeQuantity(databaseProduct.ProductID,product.Quantity))
                        throw new Exception("Remote product quantity change fail OrderKey:" + remoteOrder.OrderKey);
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Error(e, " TableModel -- NewRemoteRound");
                // Detaching the remote order first keeps Remove from resolving the remote service
                // or completing the order.
                CurrentRound.RemoteOrder = null;
                this.Remove(CurrentRound as TableRoundModel);
                return false;
            }
        }

        /// <summary>
        /// Finds the round by its Order, not by the remote order key. This method does not itself
        /// remove the round from Rounds or toggle RefreshFlag; it throws when the round is missing
        /// or RemoveAll returns false.
        /// </summary>
        public bool RemoveRemoteRound(int remoteOrderRoundId)
        {
            var round = this.Rounds.FirstOrDefault(x => x.Order == remoteOrderRoundId);
            var res = round?.RemoveAll();
            if (res == null || res == false)
                throw new Exception("Updating Table From RemoveRemoteRound failed Round:" + remoteOrderRoundId +
                                    " Not found");

            return true;
        }

        public void RemoteUpdateNotification(int? tableId, IRemoteTablesService remoteTablesService, bool statusOnly)
        {
            // Invoke is synchronous, so the caller waits until the UI thread has applied the
            // update; bound properties are changed only on that thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Notifications without a table id or for another table number are ignored.
                if (tableId== null || tableId.Value!=this.Number) return;
                var remoteRounds = remoteTablesService.GetRemoteRounds(this.Number);
                foreach (var remote in remoteRounds)
                {
                    // Local rounds are matched to remote ones by OrderKey; remote orders with no
                    // local round are skipped, not added.
                    var round = this.Rounds.FirstOrDefault(x => x.RemoteOrder != null && x.RemoteOrder.OrderKey == remote.OrderKey);
                    if (round != null)
                    {
                        round.RemoteOrder.Accepted = remote.Accepted;
                        round.RemoteOrder.PaymentReq = remote.PaymentReq;
                        round.RemoteOrder.ToDelete = remote.ToDelete;
                    }
                }
                RefreshFlag = !this.RefreshFlag;

                // Status-only updates stop here; any other update shows the sync button, and
                // nothing in this class collapses it again.
                if (statusOnly) return;
                ShowRemoteSyncBtn = Visibility.Visible;
            });

        }

        /// <summary>
        /// Does nothing when the current round is still empty, so repeated calls do not stack empty
        /// rounds. Otherwise all rounds are collapsed, product selection and quantity are reset for
        /// the items of the round being left, and a new expanded round is appended. With existing
        /// orders 1 and 3, the new round gets order 4.
        /// </summary>
        public void NewRound()
        {
            if (this.CurrentRound!=null&&(!this.CurrentRound.Items.Any())) return;

            this.Rounds.ForEach(x => x.IsCollapsed = true);
            this.CurrentRound?.Items.ForEach(x =>
            {
                x.Product.IsSelected = false;
                x.Product.Quantity = 0;
            });
            var round = this.Container.Resolve<ITableRoundModel>();
            round.Parent = this;
            round.IsCollapsed = false;
            if (this.Rounds.Any())
                round.Order = this.Rounds.Max(x => x.Order) + 1;
            else
                round.Order = 1;
            this.Rounds.Add(round);
            this.CurrentRound = round;
            RefreshFlag = !this.RefreshFlag;
        }

        /// <summary>
        /// Picks the colour of the most pressing remote round. The first round not yet accepted
        /// wins at once. Otherwise an accepted round without a payment request (rank 7) beats one
        /// with a payment request (rank 8), and within a rank the first round met wins. For rounds
        /// [A payment requested, B accepted plain], A sets rank 8, then B lowers it to 7, so B's
        /// colour is returned. With no remote rounds the result is "White".
        /// </summary>
        private string GetLowestRemoteRoundStatus()
        {
            int current = 9;
            ITableRoundModel tableRoundModel = null;
            foreach (var round in Rounds)
            {               
                if (round.RemoteOrder == null) continue;
                if (!round.RemoteOrder.Accepted) return round.RemoteOrder.StatusColor;
                if (round.RemoteOrder.PaymentReq && current > 8)
                {
                    current = 8;
                    tableRoundModel = round;
                }

                if (round.RemoteOrder.Accepted && (!round.RemoteOrder.PaymentReq) && current > 7)
                {
                    current = 7;
                    tableRoundModel = round;
                }
            }

            return tableRoundModel?.RemoteOrder.StatusColor ?? "White";
        }

        /// <summary>
        /// When every round holds the opposite of the table's new state, all rounds are set to
        /// match; All is also true with no rounds. Otherwise only selecting forces all rounds on.
        /// Deselecting with rounds [true, false] leaves them unchanged.
        /// </summary>
        public void OnIsSelectedChanged()
        {
            if (this.Rounds.All(x => x.IsSelected == (!this.IsSelected)))
            {
                this.Rounds.ForEach(x => x.IsSelected = this.IsSelected);
                return;
            }

            if (this.IsSelected) this.Rounds.ForEach(x => x.IsSelected = true);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A second call before confirmation replaces both the label and the pending action.
        /// </summary>
        public void RemoteOrderRemovePopUp(string forOrder, Action continueWith)
        {
            this.RemoteOrderToRemoveStr = forOrder;
            this._removeRemoteOrderAction = continueWith;
            this.PopUpConfirmRemoveRemoteOrder = true;
        }

        /// <summary>
        /// Resets the label to an empty string rather than null, so a later RemoteOrderRemovePopUp
        /// with "" raises no change for it.
        /// </summary>
        private void ClearRemoveRemoteOrderPopUp()
        {
            this.RemoteOrderToRemoveStr = "";
            this._removeRemoteOrderAction = null;
            this.PopUpConfirmRemoveRemoteOrder = false;
        }

        public DelegateCommand DoTableRemoveRemoteOrderCmd
        {
            get => _doTableRemoveRemoteOrderCmd;
            set
            {
                if (Equals(_doTableRemoveRemoteOrderCmd, value)) return;
                _doTableRemoveRemoteOrderCmd = value;
                OnPropertyChanged();
            }
        }

        public string RemoteOrderToRemoveStr
        {
            get => _remoteOrderToRemoveStr;
            set
            {
                if (string.Equals(_remoteOrderToRemoveStr, value, StringComparison.Ordinal)) return;
                _remoteOrderToRemoveStr = value;
                OnPropertyChanged();
            }
        }

        public bool PopUpConfirmRemoveRemoteOrder
        {
            get => _popUpConfirmRemoveRemoteOrder;
            set
            {
                if (_popUpConfirmRemoveRemoteOrder == value) return;
                _popUpConfirmRemoveRemoteOrder = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand CloseTableRemoveRemoteOrderPopUpCmd
        {
            get => _closeTableRemoveRemoteOrderPopUpCmd;
            set
            {
                if (Equals(_closeTableRemoveRemoteOrderPopUpCmd, value)) return;
                _closeTableRemoveRemoteOrderPopUpCmd = value;
                OnPropertyChanged();
            }
        }
    }
}
