/*
 * Gives view models a bindable Title and change notification, so bound views refresh when a
 * property's name is passed to OnPropertyChanged.
 */
using System.ComponentModel;

namespace NorviRia.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private string _title = string.Empty;
        public string Title
        {
            get => _title;
            // Raises the event on every set, even when the value is unchanged.
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscriber the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
