// The Android host's part on the stand-in device: installs the package names given as arguments,
// launches MainActivity as the launcher does and returns when the app has finished.
using Android.App;
using Android.Content;
using Android.Content.PM;
using NorviRia.Droid;

PackageManager.Installed.AddRange(args);
Application.Context.StartActivity(new Intent(Application.Context, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask));
Context.Finished.Wait();
