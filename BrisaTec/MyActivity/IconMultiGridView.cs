/*
 * Lists installed apps of one kind, system or user according to the "AppType" extra, in a
 * selectable grid and returns the checked ones to the caller. Clicking an item toggles it through
 * the adapter, and the two buttons select or clear all items. OK puts the chosen package names and
 * labels into parallel string arrays in the result. Loading starts in Init behind a progress
 * dialog.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml;
using System.Web;
using System.Timers;
using Android.Content;
using Android.Webkit;
using Android.Net;
using Android.Provider;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content.PM;
using BrisaTec.FilePicker;
using BrisaTec.Library;
using Android.Util;
using Android.Media;
using Android.Content.Res;
using static Android.Webkit.WebView;

namespace BrisaTec.MyActivity {
    [Activity(Label ="选择图标", ScreenOrientation = ScreenOrientation.Portrait)]
    public class IconMultiGridView : Activity {

        private GridView gridGallery;
        /// <summary>
        /// Created in Init on the UI thread, so callbacks posted to it run on the UI thread.
        /// </summary>
        private Handler handler;
        private IconMultiGridViewAdapter adapter;
        protected Button btnGalleryOk, btnSelectAll, btnClearAll;
        string AppType = string.Empty;

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MultiGridViewSelect);
            Init();
        }

        void Init() {
            AppType = Intent.GetStringExtra("AppType");
            handler = new Handler();
            gridGallery = (GridView)FindViewById(Resource.Id.gridGallery);
            gridGallery.FastScrollEnabled = true;
            adapter = new IconMultiGridViewAdapter(ApplicationContext);
            adapter.IsSelect = true;
            gridGallery.Adapter = adapter;
            gridGallery.ItemClick += OnItemClicked;

            btnGalleryOk = (Button)FindViewById(Resource.Id.btnGalleryOk);
            btnGalleryOk.Click += OnOkClicked;
            btnClearAll = (Button)FindViewById(Resource.Id.btnClearAll);
            btnClearAll.Click += OnClearClicked;
            btnSelectAll = (Button)FindViewById(Resource.Id.btnSelectAll);
            btnSelectAll.Click += OnSelectClicked;



            ProgressDialog pd = ProgressDialog.Show(this, "导入中", "正在加载应用数据，请稍候...", true);

            Task.Run(() => {
                // The posted callback is what evaluates InstalledApps, so both the package scan
                // and AddAll run on the UI thread, not inside Task.Run.
                handler.Post(() => {
                    adapter.AddAll(InstalledApps);

                });
                // RunOnUiThread, called from the background thread, queues the dismiss on the same
                // main looper after the posted load, so the dialog closes once the list is filled.
                RunOnUiThread(() => pd.Dismiss());
            });


        }


        private void OnClearClicked(object sender, EventArgs args) {
            adapter.selectAll(false);
        }


        private void OnSelectClicked(object sender, EventArgs args) {
            adapter.selectAll(true);
        }

        private void OnOkClicked(object sender, EventArgs args) {
            // Selected is read twice. IconAppData pairs the two arrays by index, so both must come
            // out in the same order and length.
            string[] packageList = adapter.Selected.Select(x => x.PackageName).ToArray();
             string[] displayList = adapter.Selected.Select(x => x.DisplayName).ToArray();
            Intent returnIntent = new Intent();
            returnIntent.PutExtra("packageList", packageList);
            returnIntent.PutExtra("displayList", displayList);
            SetResult(Android.App.Result.Ok, returnIntent);
            Finish();
        }


        private void OnItemClicked(object sender, AdapterView.ItemClickEventArgs args) {
            adapter.ChangeSelection(args.View, args.Position);
        }

        private IEnumerable<IconAppInfo> InstalledApps {
            get {
                List<IconAppInfo> appList = new List<IconAppInfo>();
                try {
                    string id = string.Empty;
                    string name = string.Empty;
                    Drawable iconDra = null;

                    foreach (PackageInfo pInfo in PackageManager.GetInstalledPackages(0)) {
                        id = pInfo.PackageName;
                        // The label and icon are loaded for every package before the filter below
                        // decides whether the package is kept.
                        name = pInfo.ApplicationInfo.LoadLabel(PackageManager).ToString();
                        iconDra = pInfo.ApplicationInfo.LoadIcon(PackageManager);

                        // A package is kept for "AppSys" only when its System flag bit is set, and
                        // for "AppUser" only when that bit is clear; any other AppType yields an
                        // empty list.
                        IconAppInfo app = new IconAppInfo();
                        //过滤系统应用
                        if (AppType == "AppSys") {
                            if ((pInfo.ApplicationInfo.Flags & ApplicationInfoFlags.System) != 0) {
                                app.PackageName = id;
                                app.DisplayName = name;
                                app.AppIcon = iconDra;

                                appList.Add(app);
                            }
                        }
                        else if (AppType == "AppUser") {
                            if ((pInfo.ApplicationInfo.Flags & ApplicationInfoFlags.System) == 0) {
                                app.PackageName = id;
                                app.DisplayName = name;
                                app.AppIcon = iconDra;

                                appList.Add(app);
                            }
                        }
                    }
                }
                catch {
                    // The catch only rethrows, so a failure aborts the whole scan inside the
                    // posted callback.
                    throw;
                }
                return appList;
            }
        }
    }
}
