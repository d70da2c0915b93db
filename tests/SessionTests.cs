using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using NorviRia.Droid;
using NorviRia.Models;
using NorviRia.ViewModels;
using NorviRia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static NorviRia.Tests.TestDevice;

namespace NorviRia.Tests
{
    /// <summary>
    /// Behind the licence check: a saved key, and a session put in the list as a lookup would give it.
    /// </summary>
    public class SessionTests
    {
        private static ListView OpenSession(string title, string videoName)
        {
            var shell = Launch();
            File.WriteAllText(Path.Combine(Common.MyPath.FilesDirectory, "license_key.txt"), "KEY-42");
            shell.GoToAsync("//ItemsPage").Wait();
            var page = (ItemsPage)shell.CurrentPage;
            ((ItemsViewModel)page.BindingContext).Items.Add(new InformationSessionsOfCourse { Id = 1, Title = title, VideoUrl = ServerUrl + "videos/" + videoName });
            var list = page.Descendants().OfType<ListView>().Single();
            return list;
        }

        [Fact]
        public void TappingSession_DownloadsVideoIntoMemoryAndPlaysIt()
        {
            // 300,000 random bytes give a payload whose length and SHA-256, printed when playback
            // starts, show that the whole file arrived unchanged.
            var video = RandomNumberGenerator.GetBytes(300000);
            File.WriteAllBytes(Path.Combine(VideosDirectory, "s1.mp4"), video);
            var list = OpenSession("جلسه اول", "s1.mp4");
            ProgressPage progressPage = null;
            // The handler captures the ProgressPage as it is pushed, so its label can still be
            // read after it closes.
            Application.Current.ModalPushing += (sender, e) => progressPage = (ProgressPage)e.Modal;

            list.NotifyRowTapped(0);

            Until(() => Output.Contains("video: playing"));
            Assert.Equal("100.00%", progressPage.FindByName<Label>("progressLabel").Text);
            Assert.Contains("page: VideoPlayerPage appearing, title \"جلسه اول\"", Output);
            Assert.Contains($"{video.Length} bytes, sha256 {Convert.ToHexString(SHA256.HashData(video))}", Output);
            // The text after "video: playing " up to the first comma is the path of the file
            // handed to the player, and the test then waits for that file to stop existing.
            var played = Output.Split("video: playing ")[1].Split(',')[0];
            Until(() => !File.Exists(played));
        }

        [Fact]
        public void TappingSession_MissingVideo_AlertsOnProgressPageAndClosesIt()
        {
            var list = OpenSession("جلسه دوم", "missing.mp4");

            list.NotifyRowTapped(0);

            Until(() => Output.Contains("alert: اعلان: دانلود ویدیو ممکن نشد دوباره اقدام کنید [متوجه شدم]"));
            Until(() => Shell.Current.Navigation.ModalStack.Count == 0);
            Assert.DoesNotContain("VideoPlayerPage", Output);
        }

        [Fact]
        public void VideoBox_FitsDisplayAt16To9AndFollowsRotation()
        {
            Launch();
            var grid = new VideoPlayerContainer().FindByName<Grid>("videoGrid");
            Assert.Equal((392.7, 220.9), (Math.Round(grid.WidthRequest, 1), Math.Round(grid.HeightRequest, 1)));

            DeviceDisplay.MainDisplayInfo = new DisplayInfo(2340, 1080, 2.75);
            try
            {
                // After rotation to 2340 by 1080 the height is the bound: 1080 / 2.75 = 392.7, and
                // the width is 392.7 × 16 / 9 ≈ 698.2, reached through MainDisplayInfoChanged on
                // the same grid.
                Assert.Equal((698.2, 392.7), (Math.Round(grid.WidthRequest, 1), Math.Round(grid.HeightRequest, 1)));
            }
            finally
            {
                // Restores portrait because DeviceDisplay is static and shared with later tests.
                DeviceDisplay.MainDisplayInfo = new DisplayInfo(1080, 2340, 2.75);
            }
        }

        [Fact]
        public void ClosedPlayer_ReleasesItsViewFromRendererAndDisplayEvent()
        {
            Launch();
            var renderer = new VideoPlayerContainerRenderer(Android.Content.Context.Activities.Single());
            renderer.SetElement(new VideoPlayerContainer());
            renderer.Dispose();
            Assert.Null(renderer.Element);

            // Creating the container inside a separate delegate leaves no local reference to it in
            // this method, so only something else still holding it, such as a display-event
            // subscription, could keep it alive through the collection.
            var closed = new Func<WeakReference>(() => new WeakReference(new VideoPlayerContainer()))();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.False(closed.IsAlive);
        }
    }
}
