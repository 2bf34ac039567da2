/*
 * Gives the path part of a picked Uri, or null when there is no Uri.
 */
using Android.Content;

namespace BrisaTec.Library {
    public class ImagePathHelper {
        public static string getPath( Context context, Android.Net.Uri uri ) {
            if( uri == null )
                return null;
            return uri.Path;
        }
    }
}
