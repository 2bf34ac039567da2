/*
 * Shows and replaces the set of full-cover icon images that a theme's transform_config.xml lists
 * under its BlendImage filter. On each start, Init reads the pipe-separated image list from that
 * XML and shows the named files from the xxhdpi icon folder in a grid. Replacing takes two chained
 * activities: a folder picker (request 100) returns a directory, then MultiGridView (request 200)
 * returns the chosen PNG paths. The old listed images are deleted, the new ones are copied in as
 * 0.png, 1.png and so on, the grid is refreshed, and the new list is written back into the same
 * XML attribute.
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
    [Activity(Label = "全覆盖图标", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MtzDesktopBlendImage : Activity {

        protected Button btnImagePickMul;
        /// <summary>
        /// External storage root. iconPath and xmlPath are built from it in Init, and every other
        /// method relies on them being set first.
        /// </summary>
        private string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        private string xmlPath = string.Empty;
        private string iconPath = string.Empty;
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ImageGridView);

            btnImagePickMul = FindViewById<Button>(Resource.Id.btnImagePickMul);
            btnImagePickMul.Click += OnPickManyClicked;
        }

        protected override void OnStart() {
            base.OnStart();
            // Init runs in OnStart rather than OnCreate, so the grid is rebuilt whenever the
            // activity comes back to the foreground, including after the picker activities close.
            Init();
        }

        private void OnPickManyClicked(object sender, EventArgs args) {
            Intent intent = new Intent(this, typeof(FilePickerActivity));
            intent.PutExtra("file_types", ".jpg|.png");
            intent.PutExtra("initial_directory", "/");
            intent.PutExtra("mode", 2);
            // Request code 100 is matched in OnActivityResult, which then starts the second
            // selection step.
            StartActivityForResult(intent, 100);
        }

        protected void Init() {
        iconPath = rootPath + "/iMeihua/MtzTheme/icons/res/drawable-xxhdpi";
            xmlPath = rootPath + "/iMeihua/MtzTheme/icons/transform_config.xml";

            // With no config file there is nothing to list, so the grid is left empty.
            if (!File.Exists(xmlPath)) return;

            //满覆盖图片
            string strIconList = BlendImage_Read();

            if (string.IsNullOrEmpty(strIconList)) return;
            GridView_Show(strIconList);
        }

        protected void GridView_Show(string imageList) {
            List<myFileInfo> lstFiles = new List<myFileInfo>();

            // Each pipe-separated name becomes one grid item with a full path. For example,
            // "0.png|1.png" gives two items, iconPath/0.png and iconPath/1.png.
            foreach (string f in imageList.Split('|')) {
                myFileInfo fi = new myFileInfo();
                fi.Name = f;
                fi.Tag = null;
                fi.Path = $"{iconPath}/{f}";
                lstFiles.Add(fi);
            }

            GridView gridview = FindViewById<GridView>(Resource.Id.gridGallery);
            gridview.Adapter = new ImageItemAdapter(this, Resource.Layout.AppIconGridViewItem, lstFiles, 120, 120);
        }

        /// <summary>
        /// Returns the value of the second attribute (index 1) on the first child of the
        /// IconFilters entry whose name is BlendImage. If several entries match, the last one wins.
        /// If none matches, or IconFilters is absent, the result is an empty string.
        /// </summary>
        protected string BlendImage_Read() {
            string imageList = string.Empty;
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            XmlNode xmlNodes = doc.SelectSingleNode("IconTransform/IconFilters");
            if (xmlNodes != null) {
                foreach (XmlNode xmlNode in xmlNodes) {
                    if (xmlNode.Attributes["name"].Value == "BlendImage") {
                        imageList = xmlNode.ChildNodes[0].Attributes[1].Value;
                    }
                }
            }
            return imageList;
        }

        #region 响应事件

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            var success = false;
            // Any result other than Ok or Canceled throws. Canceled falls through to the early
            // return.
            switch (resultCode) {
                case Android.App.Result.Ok:
                    success = true;
                    break;
                case Android.App.Result.Canceled:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(resultCode));
            }
            if (!success) {
                return;
            }

            if (requestCode == 100) {
                // The folder chosen in the picker is handed to MultiGridView, which lists the PNG
                // files in it.
                var dir = data.GetStringExtra("selected_dir");

                Intent intent = new Intent(this, typeof(MultiGridView));
                intent.PutExtra("iconPath", dir);

                StartActivityForResult(intent, 200);
            }

            if (requestCode == 200) {
                string[] fileList = data.GetStringArrayExtra("fileList");

                // An empty selection leaves both the icons and the XML untouched. BlendXml_Edit()
                // runs before the copy loop because it deletes the files named in the old list.
                // Those names (0.png, 1.png...) can match the new targets, so copying first would
                // let the deletion remove the fresh copies.
                if (fileList.Length < 1) return;

                //更改xml
                BlendXml_Edit();
                string myTarget = string.Empty;
                string imageList = string.Empty;
                for (int s = 0; s < fileList.Length; s++) {
                    myTarget = $"{iconPath}/{s.ToString()}.png";
                    FileHelper.Copy_File(fileList[s], myTarget);
                    // The list keeps a trailing separator. Three files give "0.png|1.png|2.png|".
                    // It is trimmed here for the grid, and BlendXml_Edit(string) drops the last
                    // character itself.
                    imageList += s.ToString() + ".png|";
                }

                GridView_Show(imageList.TrimEnd('|'));

                //添加到xml中
                BlendXml_Edit(imageList);//添加到xml文件中
            }

        }

        #endregion
        /// <summary>
        /// Prepares the config before new images are copied. If the file is missing, the asset
        /// template is copied in and nothing is deleted. If it lacks IconFilters, each child of the
        /// existing root is imported under the template's IconTransform node and saved over
        /// xmlPath. Otherwise the images named in the current list are deleted.
        /// </summary>
        protected void BlendXml_Edit() {
            if (!File.Exists(xmlPath)) {
                FileHelper.Copy_AssetsFile(this, "Xiaomi/transform_config.xml", xmlPath);
            }
            else {

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(xmlPath);

                XmlNode xmlNodes = xmldoc.SelectSingleNode("IconTransform/IconFilters");
                if (xmlNodes == null) {
                    XmlDocument xmldocNew = new XmlDocument();
                    Stream mystream = this.Assets.Open("Xiaomi/transform_config.xml");
                    xmldocNew.Load(mystream);

                    foreach (XmlNode childNode in xmldoc.DocumentElement) {
                        XmlNode xe = xmldocNew.DocumentElement.SelectSingleNode("//IconTransform");
                        xe.AppendChild(xmldocNew.ImportNode(childNode, true));
                    }
                    xmldocNew.Save(xmlPath);
                    return;
                }

                string strIconOld = BlendImage_Read();
                //删除旧图片
                if (strIconOld.Length > 0) {
                    foreach (string f in strIconOld.Split('|')) {
                        FileHelper.Delete_File($"{iconPath}/{f}");
                    }
                }
            }
        }

        /// <summary>
        /// 添加新图片记录到xml中
        /// </summary>
        /// <param name="imageList"></param>
        protected void BlendXml_Edit(string imageList) {
            // Drops the trailing '|'. The only caller reaches this after copying at least one
            // file, so the string is never empty here.
            imageList = imageList.Substring(0, imageList.Length - 1);

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(xmlPath);

            XmlNode xmlNodes = xmldoc.SelectSingleNode("IconTransform/IconFilters");
            if (xmlNodes != null) {
                foreach (XmlNode xmlNode in xmlNodes) {
                    if (xmlNode.Attributes["name"].Value == "BlendImage") {
                        // Writes into the same attribute slot that BlendImage_Read reads. The file
                        // is saved at the first matching filter; if no filter matches, nothing is
                        // saved.
                        xmlNode.ChildNodes[0].Attributes[1].Value = imageList;
                        xmldoc.Save(xmlPath);
                        return;
                    }
                }
            }
        }



    }
}
