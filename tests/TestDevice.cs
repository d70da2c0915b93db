/*
 * Hosts the shared test device. The static constructor redirects console output into a
 * synchronized buffer and starts CourseServer on a free loopback port, and Launch resets per-test
 * state before starting MainActivity. Helpers find controls among a page's descendants and poll
 * conditions, failing with everything the device printed. Test parallelization is disabled because
 * every test shares these statics, the console and the app's static paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using NorviRia.Common;
using NorviRia.Droid;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorviRia.Tests
{
    /// <summary>
    /// The stand-in device, what it has shown, and the course-server stand-in on a free loopback port.
    /// </summary>
    public static class TestDevice
    {
        public const string DeadServerUrl = "http://127.0.0.1:9/";
        public static readonly string VideosDirectory = Directory.CreateTempSubdirectory().FullName;
        public static readonly string ServerUrl;
        private static readonly StringWriter Shown = new StringWriter();
        /// <summary>
        /// Output and Launch lock Screen around reading and clearing the buffer that app threads
        /// write to.
        /// </summary>
        private static readonly TextWriter Screen = TextWriter.Synchronized(Shown);

        static TestDevice()
        {
            Console.SetOut(Screen);
            // Port 0 lets the system pick a free port, and server.Urls reports the bound address
            // only once started, which is why ServerUrl is read after StartAsync.
            var server = CourseServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--videos", VideosDirectory, "--Logging:LogLevel:Default", "Warning" });
            server.StartAsync().GetAwaiter().GetResult();
            ServerUrl = server.Urls.First() + "/";
        }

        public static string Output
        {
            get
            {
                lock (Screen)
                {
                    return Shown.ToString();
                }
            }
        }

        /// <summary>Closes the running app, then launches MainActivity as Android's launcher does.</summary>
        public static AppShell Launch(string serverUrl = null)
        {
            // Finishing the running activity's affinity closes the previous test's app before the
            // new launch.
            Context.Activities.FirstOrDefault()?.FinishAffinity();
            // A fresh files directory keeps a license_key.txt from one test out of the next.
            MyPath.FilesDirectory = Directory.CreateTempSubdirectory().FullName;
            MyPath.CourseServerUrl = serverUrl ?? ServerUrl;
            lock (Screen)
            {
                Shown.GetStringBuilder().Clear();
            }
            Android.App.Application.Context.StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
            return (AppShell)Application.Current.MainPage;
        }

        public static void Type(Page page, string text) => page.Descendants().OfType<Entry>().Single().Text = text;

        public static void Press(Page page, string text) => ((IButtonController)page.Descendants().OfType<Button>().Single(b => b.Text == text)).SendClicked();

        /// <summary>
        /// Polls every 50 ms until the condition holds or the time runs out. The final check
        /// re-evaluates the condition, so one met right at the deadline still passes, and a failure
        /// message includes all of Output.
        /// </summary>
        public static void Until(Func<bool> condition, double seconds = 5)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition(), "not reached; the device showed:\n" + Output);
        }
    }
}
