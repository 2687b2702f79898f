/*
 * The rate list that lines search by their product's DdvID.
 */
using System.Collections.ObjectModel;

namespace PosTables.Core
{
    public class TaxTable : ITaxTable
    {
        public ObservableCollection<ITax> TaxList { get; set; } = new ObservableCollection<ITax>();
    }
}
