/*
 * Shows the icons of the apps the user chose, either system or user apps depending on the
 * "AppType" extra. The button opens IconMultiGridView for a multi-select. Its result arrays are
 * written to an XML file in the app's files folder, replacing any earlier list. App_Show reads
 * that file back through AppList, looks up each package's icon and fills a fresh grid adapter. It
 * runs on every OnStart and after each saved selection.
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
    [Activity(Label = "应用图标", ScreenOrientation = ScreenOrientation.Portrait)]
    public class IconAppData : Activity {
        protected Button btnImagePickMul;
        /// <summary>
        /// AppType is both the extra passed on to the picker and the name of the XML element the
        /// list is stored under.
        /// </summary>
        private string AppType = string.Empty, xmlPath = string.Empty;
        int AppCode;

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ImageGridView);
            AppType = Intent.GetStringExtra("AppType");
            // Only the exact value "AppSys" selects system apps; any other value, including a
            // missing extra, uses the user-app file and request code 200.
            if (AppType == "AppSys") {
                Title = "系统应用图标";
                AppCode = 100;
                xmlPath = "/data/data/net.alletix.BrisaTec/files/AppSys.xml";
            }
            else {
                Title = "用户应用图标";
                xmlPath = "/data/data/net.alletix.BrisaTec/files/AppUser.xml";
                AppCode = 200;
            }

            btnImagePickMul = FindViewById<Button>(Resource.Id.btnImagePickMul);
            btnImagePickMul.Text = "选择需改图标的应用";
            btnImagePickMul.Click += OnImagePickClicked;
        }

        protected override void OnStart() {
            base.OnStart();
            App_Show();
        }


        private void OnImagePickClicked(object sender, EventArgs args) {
            Intent intent = new Intent(this, typeof(IconMultiGridView));
            intent.PutExtra("AppType", AppType);
            StartActivityForResult(intent, AppCode);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            var success = false;
            switch (resultCode) {
                case Android.App.Result.Ok:
                    success = true;
                    break;
                case Android.App.Result.Canceled:
                    break;
                default:
                    // Result codes other than Ok or Canceled throw instead of being ignored.
                    throw new ArgumentOutOfRangeException(nameof(resultCode));
            }
            if (!success) {
                return;
            }
            string[] packageList = data.GetStringArrayExtra("packageList");
            // An empty selection returns before writing, so the saved list and the grid stay as
            // they were.
            if (packageList.Length < 1) return;

            // The arrays are parallel: displayList[i] is the label for packageList[i].
            string[] displayList = data.GetStringArrayExtra("displayList");



            // The file is rebuilt from scratch. Choosing two user apps gives Data/AppUser holding
            // two App elements with Name and ID, replacing whatever the file held before.
            XmlDocument xmlDoc = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");

            xmlDoc.AppendChild(xmldecl);
            XmlElement root = xmlDoc.CreateElement("Data");
            xmlDoc.AppendChild(root);

            XmlElement xmlelem = xmlDoc.CreateElement(AppType);
            root.AppendChild(xmlelem);

            for (int i = 0; i < packageList.Length; i++) {
                XmlElement xe = xmlDoc.CreateElement("App");
                xe.SetAttribute("Name", displayList[i]);
                xe.SetAttribute("ID", packageList[i]);

                xmlelem.AppendChild(xe);

            }
            xmlDoc.Save(xmlPath);

            App_Show();
        }

        protected void App_Show() {
            if (!File.Exists(xmlPath)) {
                return;
            }
            // A new adapter is made on each call, so the grid never keeps items from an earlier
            // load.
            GridView gridGallery = FindViewById<GridView>(Resource.Id.gridGallery);
            IconMultiGridViewAdapter adapter = new IconMultiGridViewAdapter(this.ApplicationContext);
            gridGallery.Adapter = adapter;
            adapter.AddAll(AppList);
            adapter.IsSelect = false;
        }

        private IEnumerable<IconAppInfo> AppList {
            get {
                List<IconAppInfo> appList = new List<IconAppInfo>();
                try {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(xmlPath);

                    XmlNode Nodes = xmlDoc.SelectSingleNode($"Data/{AppType}");

                    foreach (XmlNode xnd in Nodes) {
                        // Non-element children such as comments have null Attributes and are
                        // skipped.
                        if (xnd.Attributes != null) {
                            try {
                                string id = xnd.Attributes["ID"].Value;
                                IconAppInfo icApp = new IconAppInfo();
                                // GetApplicationIcon throws for a package that is no longer
                                // installed; the empty catch drops that entry so the rest still
                                // load.
                                Drawable iconDra = PackageManager.GetApplicationIcon(id);
                                icApp.DisplayName = xnd.Attributes["Name"].Value;
                                icApp.PackageName = xnd.Attributes["ID"].Value;
                                icApp.AppIcon = iconDra;
                                appList.Add(icApp);
                            }
                            catch { }
                        }
                    }
                }
                catch {
                    // Errors outside a single entry, such as a failed load or a missing
                    // Data/AppType element, reach App_Show unchanged.
                    throw;
                }
                return appList;
            }
        }
    }
}
