/*
 * Sizes the videoGrid to the largest 1280:720 box that fits the screen, in device-independent
 * units, and recomputes it whenever the display info changes, such as on rotation. A bindable
 * VideoStream property passes each new non-null MemoryStream on to PlayVideo.
 */
using MediaManager;
using MediaManager.Forms;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorviRia.Views
{
    public partial class VideoPlayerContainer : ContentView
    {
        /// <summary>
        /// OnVideoStreamChanged runs only when the stored value changes, so setting the same stream
        /// again does not call PlayVideo a second time.
        /// </summary>
        public static readonly BindableProperty VideoStreamProperty =
        BindableProperty.Create(nameof(VideoStream), typeof(MemoryStream), typeof(VideoPlayerContainer),
            propertyChanged: OnVideoStreamChanged);

        public MemoryStream VideoStream
        {
            get => (MemoryStream)GetValue(VideoStreamProperty);
            set => SetValue(VideoStreamProperty, value);
        }

        public VideoPlayerContainer()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates videoGrid.
            AdjustVideoSize();
            // Recomputes the size on rotation or display change. The static event holds this view
            // only weakly, so a closed page's view can be collected; its handler then unhooks itself.
            var view = new WeakReference<VideoPlayerContainer>(this);
            // Declared as null first so the lambda can refer to itself when it unsubscribes.
            EventHandler<DisplayInfoChangedEventArgs> handler = null;
            handler = (sender, e) =>
            {
                if (view.TryGetTarget(out var container))
                {
                    container.OnMainDisplayInfoChanged(sender, e);
                }
                else
                {
                    DeviceDisplay.MainDisplayInfoChanged -= handler;
                }
            };
            DeviceDisplay.MainDisplayInfoChanged += handler;
        }

        private static void OnVideoStreamChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var videoContainer = bindable as VideoPlayerContainer;
            if (videoContainer != null)
            {

                // A null new value fails the pattern match, so clearing the property plays
                // nothing.
                if (newValue is MemoryStream newStream)
                {
                    videoContainer.PlayVideo(newStream);
                }

            }
        }

        private void PlayVideo(MemoryStream videoStream)
        {
        }

        private void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            AdjustVideoSize();
        }

        private void AdjustVideoSize()
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // Dividing pixels by Density gives device-independent units; for example 1080x1920 px
            // at 2.625 gives about 411.4x731.4.
            var screenWidth = displayInfo.Width / displayInfo.Density;
            var screenHeight = displayInfo.Height / displayInfo.Density;
            double aspectWidth = 1280.0;
            double aspectHeight = 720.0;
            double aspectRatio = aspectWidth / aspectHeight;

            double videoWidth, videoHeight;

            // A screen wider than 16:9 limits the height and leaves side bars; otherwise the width
            // limits. For 411.4x731.4 the ratio is 0.5625, so the box is 411.4 wide and
            // 411.4/1.778 ≈ 231.4 high.
            if (screenWidth / screenHeight > aspectRatio)
            {
                videoHeight = screenHeight;
                videoWidth = videoHeight * aspectRatio;
            }
            else
            {
                videoWidth = screenWidth;
                videoHeight = videoWidth / aspectRatio;
            }

            videoGrid.WidthRequest = videoWidth;
            videoGrid.HeightRequest = videoHeight;
        }

    }
}
