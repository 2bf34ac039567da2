/*
 * Shows the about screen. OnCreate inflates the layout and looks up the views once. OnStart fills
 * them every time the activity becomes visible: it writes the installed version name, makes the
 * website and Weibo text views respond to link taps, and loads a donation page into the web view.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Webkit;

namespace BrisaTec.MyActivity
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "关于")]
    public class About : Activity
    {
        protected TextView tvAboutVersion;
        protected TextView tvAboutWebsite;
        protected TextView tvAboutWeibo;

        protected WebView webDonate;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.About);

            tvAboutVersion = FindViewById<TextView>(Resource.Id.tvAboutVersion);
            tvAboutWebsite = FindViewById<TextView>(Resource.Id.tvAboutWebsite);
            tvAboutWeibo = FindViewById<TextView>(Resource.Id.tvAboutWeibo);

            webDonate = FindViewById<WebView>(Resource.Id.webDonate);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Reads this app's own package info; flag 0 asks for no optional details, since only
            // VersionName is used.
            string version = PackageManager.GetPackageInfo(this.PackageName, 0).VersionName;
            tvAboutVersion.Text = "版本：" + version;

            // LinkMovementMethod makes links inside the text tappable; without it they would show
            // but not react to touch.
            tvAboutWebsite.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
            tvAboutWeibo.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;

            webDonate.LoadUrl("http://www.appsite.example/app/donate.aspx");
        }
    }
}
