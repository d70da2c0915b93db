/*
 * Launcher activity that initializes Xamarin.Essentials and Xamarin.Forms, loads the shared App,
 * and forwards runtime permission results so that permission requests made through Essentials can
 * complete.
 */
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Media;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Essentials;

namespace NorviRia.Droid
{
    [Activity(Label = "NorviRia", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base OnCreate already starts ScreenRecordingCheckService and checks CloseApp, so
            // both steps below run a second time for this activity.
            base.OnCreate(savedInstanceState);

            // Both Init calls must run before LoadApplication, because the App constructor may use
            // Forms and Essentials.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());

            StartService(new Intent(this, typeof(ScreenRecordingCheckService)));

            if (Intent.GetBooleanExtra("CloseApp", false))
            {
                FinishAffinity();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Essentials completes its own pending permission requests from these results, and the
            // base call passes them on to the activity as usual.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

    }
}
