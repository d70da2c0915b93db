/*
 * Polls every ten seconds, from service creation, for installed screen-recording apps. Each check
 * loads a recorder list from RecorderDataSingleton and compares its names against installed
 * package names. On a match, it shows a warning toast and starts MainActivity with a "CloseApp"
 * extra, and polling stops. Otherwise it schedules the next check on the same Handler. OnDestroy
 * clears that Handler's queue.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System;
using System.Threading.Tasks;
using NorviRia.Droid.Extensions;
using NorviRia.Models;
using NorviRia.ViewModels;

namespace NorviRia.Droid
{
    [Service]
    public class ScreenRecordingCheckService : Service
    {
        private Handler _handler;
        /// <summary>
        /// Milliseconds; the next check is posted only after the previous one finishes, so the real
        /// spacing is ten seconds plus check time.
        /// </summary>
        private const int CheckInterval = 10000; // Check every 10 seconds

        public override void OnCreate()
        {
            base.OnCreate();
            // Handler created in OnCreate, so posted checks run on the service's main-thread
            // looper.
            _handler = new Handler();
            StartCheckingForScreenRecording();
        }

        private void StartCheckingForScreenRecording()
        {
            _handler.PostDelayed(CheckForScreenRecording, CheckInterval);
        }

        private async void CheckForScreenRecording()
        {
            var isRecording = await IsScreenRecordingActive();
            if (isRecording)
            {
                var intent = new Intent(Application.Context, typeof(MainActivity));
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                intent.PutExtra("CloseApp", true);
                ShowMessage.WarningMessage(this, "مشکل امنیتی سطح 2 لطفا برنامه های ضبط صفحه را حذف کنید");
                StartActivity(intent);
            }
            else
            {
                // Rescheduled only on a clean result; after a detection, no further check is
                // queued.
                _handler.PostDelayed(CheckForScreenRecording, CheckInterval);
            }
        }

        private async Task<bool> IsScreenRecordingActive()
        {
            var recorders = await RecorderDataSingleton.Instance.GetAndroidRecorderDataAsync();
            // A null list is treated as a detection, so failing to load recorder data also
            // triggers the close path.
            if (recorders==null)
            {
                return true;
            }
            PackageManager pm = Application.Context.PackageManager;
            var apps = pm.GetInstalledApplications(PackageInfoFlags.MatchAll);
            foreach (var app in apps)
            {
                foreach (var recorder in recorders)
                {
                    // Case-insensitive match; "com.example.rec" equals a recorder named
                    // "COM.EXAMPLE.REC", and the first hit returns.
                    if (app.PackageName.Equals(recorder.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override IBinder OnBind(Intent intent)
        {
            // Returning null makes the service start-only; clients cannot bind to it.
            return null;
        }

        public override void OnDestroy()
        {
            // A null token removes every pending callback, so no queued check runs after
            // destruction.
            _handler.RemoveCallbacksAndMessages(null);
            base.OnDestroy();
        }
    }
}
