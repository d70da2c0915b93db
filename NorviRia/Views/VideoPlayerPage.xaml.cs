/*
 * Holds the title and stream given at construction and binds to itself; each time the page
 * appears, the stream is handed to videoContainer, whose property change passes it to PlayVideo.
 */
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorviRia.Views
{
    public partial class VideoPlayerPage : ContentPage
    {
        public MemoryStream VideoStream { get; set; }
        public string Title { get; set; }

        public VideoPlayerPage(string title ,MemoryStream videoStream)
        {
            InitializeComponent();
            Title = title;
            VideoStream = videoStream;
            this.BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            videoContainer.VideoStream = VideoStream;
        }

    }
}
