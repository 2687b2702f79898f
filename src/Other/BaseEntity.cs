using System.ComponentModel;
using FluentValidation.Results;

namespace PosTables.Core.Other
{
    /// <summary>
    /// Base of the live models: change notification and validation of the whole entity or of one
    /// property.
    /// </summary>
    public abstract class BaseEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public abstract ValidationResult SelfValidate();

        public abstract ValidationResult SelfValidateProperty(string propertyName);
    }
}
