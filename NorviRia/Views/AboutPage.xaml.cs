/*
 * Builds the about page from its XAML, then binds it to a view model that receives the page
 * itself.
 */
using Xamarin.Forms;
using NorviRia.ViewModels;

namespace NorviRia.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            BindingContext = new AboutViewModel(this);
        }
    }
}
