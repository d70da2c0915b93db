/*
 * Renderer that plays a VideoPlayerContainer's in-memory video stream on an Android VideoView with
 * a MediaController. VideoView plays from a path, so PlayVideo copies the stream into a uniquely
 * named .mp4 file in the temp directory and points the view at that file. tempFilePath holds the
 * one current temp file. CleanupTempFile deletes it before a new video is written, when playback
 * completes, and on disposal.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Widget;
using NorviRia.Droid;
using NorviRia.Droid.Extensions;
using NorviRia.Views;

[assembly: Xamarin.Forms.ExportRenderer(typeof(VideoPlayerContainer), typeof(VideoPlayerContainerRenderer))]
namespace NorviRia.Droid
{
    public class VideoPlayerContainerRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<VideoPlayerContainer, Android.Views.View>
    {
        private VideoView _videoView;
        private MediaController _mediaController;
        private string tempFilePath;

        public VideoPlayerContainerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<VideoPlayerContainer> e)
        {
            base.OnElementChanged(e);

            // The native view is created only once, and later element changes reuse the same
            // VideoView and MediaController.
            if (Control == null)
            {
                _videoView = new VideoView(Context);
                _mediaController = new MediaController(Context);
                _videoView.SetMediaController(_mediaController);
                SetNativeControl(_videoView);
            }


            if (e.NewElement != null)
            {
                // The task is not awaited, so OnElementChanged returns before the file is written
                // and playback starts.
                PlayVideo(e.NewElement.VideoStream).ConfigureAwait(false);
            }

            if (e.OldElement != null)
            {
                _videoView.Completion -= VideoView_Completion;
            }
        }

        private async Task PlayVideo(MemoryStream videoStream)
        {
            // Deleting the previous file first keeps at most one temp video per renderer.
            await CleanupTempFile();

            // A null or empty stream writes nothing and leaves the view without a new source.
            if (videoStream != null && videoStream.Length > 0)
            {
                byte[] videoBytes = new byte[videoStream.Length];
                await videoStream.ReadAsync(videoBytes, 0, videoBytes.Length);

                // A GUID name keeps files from different renderers or calls distinct.
                string tempFileName = Guid.NewGuid().ToString() + ".mp4";
                tempFilePath = Path.Combine(Path.GetTempPath(), tempFileName);

                try
                {
                    using (var fs = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
                    {
                        await fs.WriteAsync(videoBytes, 0, videoBytes.Length);
                    }

                    _videoView.SetVideoPath(tempFilePath);
                    _videoView.Start();

                    // After playback ends, Completion leads to the temp file being deleted.
                    _videoView.Completion += VideoView_Completion;
                }
                catch (Exception)
                {
                    ShowMessage.WarningMessage(Context, "خطا در پخش دوباره امتحان کنید");
                }
                
                videoBytes = null;
            }
        }

        /// <summary>
        /// This handler is async void because it is an event handler. It stops playback before
        /// deleting the file the view was reading.
        /// </summary>
        private async void VideoView_Completion(object sender, EventArgs e)
        {
            _videoView.StopPlayback();
            await CleanupTempFile();
        }

        private async Task CleanupTempFile()
        {
            // File.Exists returns false for a null path, so this does nothing before any video has
            // been written.
            if (File.Exists(tempFilePath))
            {
                try
                {
                    File.Delete(tempFilePath);
                }
                catch (Exception)
                {
                    ShowMessage.WarningMessage(Context, "خطا در پخش دوباره امتحان کنید");
                }
            }
        }

        /// <summary>
        /// The view is unsubscribed and stopped before it is disposed. CleanupTempFile contains no
        /// awaits and completes synchronously, so the temp file is gone before base.Dispose runs.
        /// </summary>
        protected override async void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_videoView != null)
                {
                    _videoView.Completion -= VideoView_Completion;
                    _videoView.StopPlayback();
                    _videoView.Dispose();
                    _videoView = null;
                }

                await CleanupTempFile();
            }

            base.Dispose(disposing);
        }
    }
}
