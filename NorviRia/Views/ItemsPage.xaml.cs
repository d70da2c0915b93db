/*
 * Binds the session list to an ItemsViewModel, reloads the sessions from the server each time the
 * page appears, and hands a tapped session to the view model to open it.
 */
using NorviRia.Models;
using NorviRia.ViewModels;
using Xamarin.Forms;

namespace NorviRia.Views
{
    public partial class ItemsPage : ContentPage
    {
        private readonly ItemsViewModel _viewModel;

        public ItemsPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new ItemsViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.LoadItems();
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            _viewModel.OnItemSelected((InformationSessionsOfCourse)e.Item);
        }
    }
}
