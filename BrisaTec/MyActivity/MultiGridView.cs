/*
 * Lets the user choose several PNG files from one directory and hands their paths back to the
 * activity that started it. The directory arrives in the "iconPath" intent extra. Every *.png in
 * it is loaded into MultiGridViewAdapter and all are selected at the start. Tapping an item
 * toggles it, and the two buttons select or clear every item. OK returns the selected paths as the
 * "fileList" string array with Result.Ok.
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
    [Activity(Label = "选择图标", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MultiGridView : Activity {

        private GridView gridGallery;
        private Handler handler;
        private MultiGridViewAdapter adapter;
        protected Button btnGalleryOk, btnSelectAll, btnClearAll;
        protected string iconPath = string.Empty;
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MultiGridViewSelect);
            Init();
        }

        void Init() {
            // The Handler is created on the UI thread, so work posted to it runs there.
            handler = new Handler();
            gridGallery = (GridView)FindViewById(Resource.Id.gridGallery);
            gridGallery.FastScrollEnabled = true;
            iconPath = Intent.GetStringExtra("iconPath");
            adapter = new MultiGridViewAdapter(ApplicationContext);
            gridGallery.Adapter = adapter;
            gridGallery.ItemClick += OnItemClicked;

            btnGalleryOk = (Button)FindViewById(Resource.Id.btnGalleryOk);
            btnGalleryOk.Click += OnOkClicked;
            btnClearAll = (Button)FindViewById(Resource.Id.btnClearAll);
            btnClearAll.Click += OnClearClicked;
            btnSelectAll = (Button)FindViewById(Resource.Id.btnSelectAll);
            btnSelectAll.Click += OnSelectClicked;

            // The background task only posts straight back to the UI thread. As a result, the
            // directory listing, AddAll and selectAll all run on the UI thread after OnCreate
            // returns, and selectAll runs only after the items exist.
            Task.Run(() => {
                handler.Post(() => {
                    adapter.AddAll(GalleryPhotos);
                    adapter.selectAll(true);
                });
            });

        }


        private void OnClearClicked(object sender, EventArgs args) {
            adapter.selectAll(false);
        }


        private void OnSelectClicked(object sender, EventArgs args) {
            adapter.selectAll(true);
        }

        private void OnOkClicked(object sender, EventArgs args) {
            // If nothing is selected, this is an empty array. The caller in MtzDesktopBlendImage
            // then stops at its length check.
            string[] selected = adapter.Selected.Select(x => x.FilePath).ToArray();
            // 返回数据

            Intent returnIntent = new Intent().PutExtra("fileList", selected);
            SetResult(Android.App.Result.Ok, returnIntent);

            // 退出当前Activity
            Finish();

        }


        private void OnItemClicked(object sender, AdapterView.ItemClickEventArgs args) {
            adapter.ChangeSelection(args.View, args.Position);
        }


        /// <summary>
        /// Lists full paths of the *.png files directly in iconPath, without searching subfolders.
        /// Directory.GetFiles throws when the path is missing or null, and the catch rethrows the
        /// exception unchanged.
        /// </summary>
        private IEnumerable<MultiSelectFile> GalleryPhotos {
            get {
                List<MultiSelectFile> lstFile = new List<MultiSelectFile>();
                try {
                    string[] iconList = Directory.GetFiles(iconPath, "*.png");
                    foreach (string f in iconList) {
                        MultiSelectFile a = new MultiSelectFile();
                        a.FilePath = f;
                        lstFile.Add(a);
                    }
                }
                catch {
                    throw;
                }

                return lstFile;
            }
        }
    }
}
