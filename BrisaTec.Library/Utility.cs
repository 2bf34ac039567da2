/*
 * Opens a URL by starting a view intent, so the system picks the handling app.
 */
using Android.Content;

namespace BrisaTec.Library {
    public class Utility {
        public static void OpenUrl( Context context, string url ) {
            Intent intent = new Intent( Intent.ActionView, Android.Net.Uri.Parse( url ) );
            context.StartActivity( intent );
        }
    }
}
