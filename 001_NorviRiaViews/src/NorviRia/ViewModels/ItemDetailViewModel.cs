using System;
using NorviRia.Services;
using NorviRia.Views;
using Xamarin.Forms;

namespace NorviRia.ViewModels
{
    [QueryProperty(nameof(Title), nameof(Title))]
    [QueryProperty(nameof(VideoUrl), nameof(VideoUrl))]
    public class ItemDetailViewModel : BaseViewModel
    {
        private string _videoUrl;
        public string VideoUrl
        {
            get => _videoUrl;
            set
            {
                if (_videoUrl == value)
                {
                    return;
                }
                _videoUrl = value;
                OnPropertyChanged(nameof(VideoUrl));
                LoadVideo(value);
            }
        }

        /// <summary>
        /// Downloads the session's video into memory while a ProgressPage shows how far it is, then
        /// plays it.
        /// </summary>
        private async void LoadVideo(string videoUrl)
        {
            var progressPage = new ProgressPage();
            await Shell.Current.Navigation.PushModalAsync(progressPage);
            try
            {
                var videoStream = await CourseHandler.DownloadVideo(videoUrl, progressPage.UpdateProgress);
                progressPage.Hide();
                await Shell.Current.Navigation.PushAsync(new VideoPlayerPage(Title, videoStream));
            }
            catch (Exception)
            {
                await progressPage.ShowAlertAsync("دانلود ویدیو ممکن نشد دوباره اقدام کنید");
                progressPage.Hide();
            }
        }
    }
}
