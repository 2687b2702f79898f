/*
 * Holds a product catalog and notifies bound listeners of changes. Setting AllCatalog raises its
 * own notification, rebuilds the flat AllItems list, then clears IsOld, which stays true until the
 * first catalog arrives.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PosTables.Core.Annotations;

namespace PosTables.Core.Interfaces
{
	public class SquareCatalogTableModule : INotifyPropertyChanged
	{
		public SquareCatalogTableModule()
		{
			IsOld = true;
		}

		bool _isOld;

		public bool IsOld
		{
			get { return _isOld; }
			set
			{
				if (_isOld == value) return;
				_isOld = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsOld)));
			}
		}

		List<IProductDTO> _allItems;
		public List<IProductDTO> AllItems
		{
			get { return _allItems; }
			private set
			{
				if (Equals(_allItems, value)) return;
				_allItems = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllItems)));
			}
		}

		List<IProductTypeDTO> _allCatalog;

		public List<IProductTypeDTO> AllCatalog
		{
			get { return _allCatalog; }
			set
			{
				// List equality here is by reference, so assigning the same list instance again
				// raises nothing and leaves AllItems unchanged.
				if (Equals(_allCatalog, value)) return;
				_allCatalog = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllCatalog)));
				// Only types with ProductTypeID above zero contribute, e.g. types 0, 3 and 5 yield
				// the products of 3 and 5 only.
				AllItems = _allCatalog.Where(x => x.ProductTypeID > 0).SelectMany(x => x.GenProducts).ToList();
				IsOld = false;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			// Copying to a local keeps a concurrent unsubscribe from nulling the handler between
			// check and call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, eventArgs);
		}
	}
}
