/*
 * Checks the recorder watch started at launch, the cached recorder list it compares installed
 * packages against, and CourseHandler's results when the server is unreachable. Installed packages
 * are faked through PackageManager.Installed, app closing is observed through Context.Finished,
 * and toasts reach Output with their colours. Because every test shares the same statics, the test
 * that installs a recorder removes it again.
 */
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using NorviRia.Droid.Extensions;
using NorviRia.Models;
using NorviRia.Services;
using Xunit;
using static NorviRia.Tests.TestDevice;

namespace NorviRia.Tests
{
    public class RecorderWatchTests
    {
        private const string Warning = "toast: مشکل امنیتی سطح 2 لطفا برنامه های ضبط صفحه را حذف کنید (black on yellow)";

        [Fact]
        public void Watch_KeepsCheckingUntilARecorderIsInstalled_ThenWarnsAndClosesApp()
        {
            Launch();
            // Waits up to 12 seconds for the list to load, so the watch has something to compare
            // against.
            Until(() => RecorderDataSingleton.Instance.GetAndroidRecorderDataAsync().Result != null, 12);
            // The quiet period shows that the watch neither warns nor closes the app while no
            // listed recorder is installed.
            System.Threading.Thread.Sleep(11000);
            Assert.False(Context.Finished.IsSet);
            Assert.DoesNotContain("toast:", Output);

            PackageManager.Installed.Add("com.duapps.recorder");
            try
            {
                Until(() => Context.Finished.IsSet, 12);
            }
            finally
            {
                // Removal runs in finally so that later launches don't find a recorder installed
                // and close their app.
                PackageManager.Installed.Remove("com.duapps.recorder");
            }
            Assert.Contains(Warning, Output);
        }

        [Fact]
        public void Watch_NoRecorderList_WarnsAndClosesAppAtFirstCheck()
        {
            // Clears the singleton's private cache by reflection so the next request has to go to
            // the server. With DeadServerUrl that load fails, and the test expects the watch to
            // treat the missing list as a reason to warn and close.
            typeof(RecorderDataSingleton).GetField("_recorders", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(RecorderDataSingleton.Instance, null);
            Launch(DeadServerUrl);

            Until(() => Context.Finished.IsSet, 12);
            Assert.Contains(Warning, Output);
        }

        [Fact]
        public async System.Threading.Tasks.Task RecorderList_IsKeptOnceLoaded()
        {
            Launch();
            var recorders = await RecorderDataSingleton.Instance.GetAndroidRecorderDataAsync();
            // Switching to DeadServerUrl after loading shows that the second call is served from
            // the cache, because the same list instance comes back.
            Common.MyPath.CourseServerUrl = DeadServerUrl;

            Assert.Contains(recorders, r => r.Name == "com.hecorat.screenrecorder.free");
            Assert.Same(recorders, await RecorderDataSingleton.Instance.GetAndroidRecorderDataAsync());
        }

        [Fact]
        public async System.Threading.Tasks.Task CourseHandler_NoServer_GivesNoListAndAFailureMessage()
        {
            Common.MyPath.CourseServerUrl = DeadServerUrl;

            Assert.False(await CourseHandler.IsInternetAvailable());
            Assert.Null(await CourseHandler.GetAndroidRecorderName());
            var result = await CourseHandler.GetCourseUseLicense("KEY-42", "device");
            Assert.Null(result.Data);
            Assert.Equal("ارتباط با سرور دوره برقرار نشد دوباره اقدام کنید", result.Message);
        }

        [Fact]
        public void Toasts_SuccessGreenWithWhiteText_WarningYellowWithBlackText()
        {
            Launch();

            ShowMessage.SuccessMessage(Android.App.Application.Context, "ok");
            ShowMessage.WarningMessage(Android.App.Application.Context, "careful");

            Assert.Contains("toast: ok (white on green)", Output);
            Assert.Contains("toast: careful (black on yellow)", Output);
        }
    }
}
