/*
 * Code-behind for a page that shows a fraction as a progress bar and percentage label, pops the
 * app's top modal page, and shows alerts.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace NorviRia.Views
{
    public partial class ProgressPage : ContentPage
    {
        public ProgressPage()
        {
            InitializeComponent();
        }

        public void UpdateProgress(double progress)
        {
            progressBar.Progress = progress;
            // The input is a 0–1 fraction, so 0.4567 becomes "45.67%".
            progressLabel.Text = string.Format("{0:0.00}%", progress * 100);
        }

        public void Hide()
        {
            // Pops whichever modal is on top, without awaiting.
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        public async Task ShowAlertAsync(string message)
        {
            await DisplayAlert("اعلان", message, "متوجه شدم");
        }
    }
}
