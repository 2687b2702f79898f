/*
 * Holds ITax entries in an ObservableCollection, which raises collection-change notifications.
 */
using System.Collections.ObjectModel;

namespace PosTables.Core
{
    public interface ITaxTable
    {
        ObservableCollection<ITax> TaxList { get; set; }
    }
}
