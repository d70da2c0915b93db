// Stand-in for MediaManager.Forms' VideoView (Plugin.MediaManager.Forms is not served): the view that
// VideoPlayerContainer.xaml names. On Android the container's renderer plays the video itself.
namespace MediaManager.Forms
{
    public class VideoView : Xamarin.Forms.View
    {
    }
}
