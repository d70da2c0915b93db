/*
 * Creates the item detail page with a new ItemDetailViewModel as its binding context.
 */
using Xamarin.Forms;
using NorviRia.ViewModels;

namespace NorviRia.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        public ItemDetailPage()
        {
            BindingContext = new ItemDetailViewModel();
        }
    }
}
