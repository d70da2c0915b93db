/*
 * Supplies shared code, through the Xamarin.Forms dependency service, with a device identifier
 * read from the Android ID in secure settings.
 */
using Android.App;
using Android.OS;
using Android.Provider;
using NorviRia.Services;

[assembly: Xamarin.Forms.Dependency(typeof(NorviRia.Droid.AndroidDeviceInfoService))]

namespace NorviRia.Droid
{
    public class AndroidDeviceInfoService : IDeviceInfoService
    {
        public string GetUniqueIdentifier()
        {
            return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
