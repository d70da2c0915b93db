/*
 * Loads the Shell from its markup and registers ItemDetailPage as a route, so GoToAsync can open
 * it by name.
 */
using NorviRia.Views;
using Xamarin.Forms;

namespace NorviRia
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute(nameof(ItemDetailPage), typeof(ItemDetailPage));
        }
    }
}
