/*
 * Shows long-duration toasts recolored by severity: success uses a green background with white
 * text, warning uses yellow with black text. Both methods restyle only when the toast exposes a
 * view; when it does not, the same message still appears with default styling.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace NorviRia.Droid.Extensions
{
    public static class ShowMessage
    {
        public static void SuccessMessage(Context context, string message)
        {
            var toast = Toast.MakeText(context, message, ToastLength.Long);

            var view = toast.View;
            // Toast.View can be null, as it is for text toasts on newer Android versions, so the
            // recoloring is skipped and only Show runs.
            if (view != null)
            {
                // Set the background color
                view.SetBackgroundColor(Color.Green);

                // Looks up the platform's standard message TextView inside the toast layout; the
                // null-conditional call below avoids failing if that layout lacks it.
                var textView = view.FindViewById<TextView>(Android.Resource.Id.Message);
                // Set the text color
                textView?.SetTextColor(Color.White);
            }

            // Show the toast
            toast.Show();
        }

        public static void WarningMessage(Context context, string message)
        {
            var toast = Toast.MakeText(context, message, ToastLength.Long);

            var view = toast.View;
            if (view != null)
            {
                // Set the background color
                view.SetBackgroundColor(Color.Yellow);

                var textView = view.FindViewById<TextView>(Android.Resource.Id.Message);
                // Set the text color
                textView?.SetTextColor(Color.Black);
            }

            // Show the toast
            toast.Show();
        }

    }
}
