/*
 * Base activity that starts ScreenRecordingCheckService on each creation and closes the whole task
 * when the launching intent carries a true CloseApp extra.
 */
using Android.App;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace NorviRia.Droid
{
    [Activity(Label = "BaseActivity")]
    public class BaseActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            StartService(new Intent(this, typeof(ScreenRecordingCheckService)));

            if (Intent.GetBooleanExtra("CloseApp", false))
            {
                // FinishAffinity finishes this activity and every activity below it in the same
                // task.
                FinishAffinity();
            }
        }
    }
}
