using System;
using System.IO;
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
                // Shell may apply the same query more than once; the video is loaded once.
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
            MemoryStream videoStream;
            try
            {
                videoStream = await CourseHandler.DownloadVideo(videoUrl, progressPage.UpdateProgress);
            }
            catch (Exception)
            {
                await progressPage.ShowAlertAsync("دانلود ویدیو ممکن نشد دوباره اقدام کنید");
                progressPage.Hide();
                return;
            }
            progressPage.Hide();
            await Shell.Current.Navigation.PushAsync(new VideoPlayerPage(Title, videoStream));
        }
    }
}
