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
        private string AppType = string.Empty, xmlPath = string.Empty;
        int AppCode;

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ImageGridView);
            AppType = Intent.GetStringExtra("AppType");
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
                    throw new ArgumentOutOfRangeException(nameof(resultCode));
            }
            if (!success) {
                return;
            }
            string[] packageList = data.GetStringArrayExtra("packageList");
            if (packageList.Length < 1) return;

            string[] displayList = data.GetStringArrayExtra("displayList");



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
            GridView gridGallery = FindViewById<GridView>(Resource.Id.gridGallery);
            IconMultiGridViewAdapter adapter = new IconMultiGridViewAdapter(this.ApplicationContext);
            gridGallery.Adapter = adapter;
            adapter.AddAll(AppList);
            adapter.IsSelect = false;
        }

        private IEnumerable<IconAppInfo> AppList {
            get {
                List<IconAppInfo> ladInfo = new List<IconAppInfo>();
                try {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(xmlPath);

                    XmlNode Nodes = xmlDoc.SelectSingleNode($"Data/{AppType}");

                    foreach (XmlNode xnd in Nodes) {
                        if (xnd.Attributes != null) {
                            try {
                                string id = xnd.Attributes["ID"].Value;
                                IconAppInfo icApp = new IconAppInfo();
                                Drawable iconDra = PackageManager.GetApplicationIcon(id);
                                icApp.DisplayName = xnd.Attributes["Name"].Value;
                                icApp.PackageName = xnd.Attributes["ID"].Value;
                                icApp.AppIcon = iconDra;
                                ladInfo.Add(icApp);
                            }
                            catch { }
                        }
                    }
                }
                catch {
                    throw;
                }
                return ladInfo;
            }
        }
    }

    [Activity(Label ="选择图标", ScreenOrientation = ScreenOrientation.Portrait)]
    public class IconMultiGridView : Activity {

        private GridView gridGallery;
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
                handler.Post(() => {
                    adapter.AddAll(GalleryPhotos);

                });
                RunOnUiThread(() => pd.Hide());
            });


        }


        private void OnClearClicked(object sender, EventArgs args) {
            adapter.selectAll(false);
        }


        private void OnSelectClicked(object sender, EventArgs args) {
            adapter.selectAll(true);
        }

        private void OnOkClicked(object sender, EventArgs args) {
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

        private IEnumerable<IconAppInfo> GalleryPhotos {
            get {
                List<IconAppInfo> ladInfo = new List<IconAppInfo>();
                try {
                    string id = string.Empty;
                    string name = string.Empty;
                    Drawable iconDra = null;

                    foreach (PackageInfo pInfo in PackageManager.GetInstalledPackages(0)) {
                        id = pInfo.PackageName;
                        name = pInfo.ApplicationInfo.LoadLabel(PackageManager).ToString();
                        iconDra = pInfo.ApplicationInfo.LoadIcon(PackageManager);

                        IconAppInfo app = new IconAppInfo();
                        //过滤系统应用
                        if (AppType == "AppSys") {
                            if ((pInfo.ApplicationInfo.Flags & ApplicationInfoFlags.System) != 0) {
                                app.PackageName = id;
                                app.DisplayName = name;
                                app.AppIcon = iconDra;

                                ladInfo.Add(app);
                            }
                        }
                        else if (AppType == "AppUser") {
                            if ((pInfo.ApplicationInfo.Flags & ApplicationInfoFlags.System) == 0) {
                                app.PackageName = id;
                                app.DisplayName = name;
                                app.AppIcon = iconDra;

                                ladInfo.Add(app);
                            }
                        }
                    }
                }
                catch {
                    throw;
                }
                return ladInfo;
            }
        }
    }

    [Activity(Label = "OPPO主题", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OppTheme : Activity {

        protected Button btnThemeInput, btnIconInput, btnSystemIcon, btnWallpaper;
        protected Button btnThemeCreate, btnWiFiSignal;
        protected Button btnStatusInput, btnToggleInput, btnBatteryInput, btnHelp;
        protected TextView tvInfo;

        protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        protected string oppPath = string.Empty;
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.OppTheme);
            oppPath = rootPath + "/iMeihua/OppTheme";


            btnThemeInput = FindViewById<Button>(Resource.Id.btnThemeInput);
            btnThemeInput.Click += onSelectFileClick;
            btnIconInput = FindViewById<Button>(Resource.Id.btnIconInput);
            btnIconInput.Click += onOtherButtonClick;
            btnWallpaper = FindViewById<Button>(Resource.Id.btnPicture1);
            btnWallpaper.Click += onSelectImageClick;
            btnWiFiSignal = FindViewById<Button>(Resource.Id.btnWiFiSignal);
            btnWiFiSignal.Click += onOtherButtonClick;
            btnStatusInput = FindViewById<Button>(Resource.Id.btnStabusInput);
            btnStatusInput.Click += onOtherButtonClick;
            btnToggleInput = FindViewById<Button>(Resource.Id.btnToggleInput);
            btnToggleInput.Click += onOtherButtonClick;
            btnBatteryInput = FindViewById<Button>(Resource.Id.btnBatteryInput);
            btnBatteryInput.Click += onOtherButtonClick;
            btnHelp = FindViewById<Button>(Resource.Id.btnHelp);
            btnHelp.Click += onOtherButtonClick;
            btnThemeCreate = FindViewById<Button>(Resource.Id.btnThemeCreate);
            btnThemeCreate.Click += onCreateClick;

            tvInfo = FindViewById<TextView>(Resource.Id.tvInfo);

        }

        private void onCreateClick(object sender, EventArgs e) {
            this.disableControls();
            string targetTime = DateTime.Now.ToString("Mddhhmm");
            string targetPath = FileHelper.GetSavePath(this);
            string targetFile = targetPath + "/主题_" + targetTime + ".theme";
            disableControls();
            ProgressDialog pd = ProgressDialog.Show(this, "生成中", "正在生成主题，请稍候...", true);
            Task.Run(() => {

                string sourcePath = oppPath + "/icons";
                string result = FileHelper.Compress(sourcePath, "Java");
                sourcePath = oppPath + "/com.oppo.launcher";
                result = FileHelper.Compress(sourcePath, "Java");
                sourcePath = oppPath + "/com.android.systemui";
                result = FileHelper.Compress(sourcePath, "Java");
                sourcePath = oppPath + "/wallpaper";
                result = FileHelper.Compress(sourcePath, "Java");

                result = FileHelper.JavaCompress(oppPath, targetFile);
                RunOnUiThread(() => { pd.Hide(); enableControls(false); });
                if (result == "OK") {
                    RunOnUiThread(() => Toast.MakeText(this, $"成功保存在{targetPath}", ToastLength.Long).Show());
                }
                else {
                    RunOnUiThread(() => this.tvInfo.Text = $"错误：{result}");
                }
            });
        }


        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data) {
            var success = false;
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

            string targetFile = string.Empty;
            string sourceFile = string.Empty;


            if (requestCode == Resource.Id.btnThemeInput) {
                sourceFile = data.GetStringExtra("selected_dir");
            }
            else {
                Android.Net.Uri uri = data.Data;
                sourceFile = ImagePathHelper.getPath(this, uri);
            }
            if (string.IsNullOrEmpty(sourceFile) || (!File.Exists(sourceFile))) {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            switch (requestCode) {
                case Resource.Id.btnThemeInput: {
                        Theme_Unzip(sourceFile);
                        break;
                    }
                case Resource.Id.btnPicture1: {
                        targetFile = oppPath + "/wallpaper/res/drawable-xxhdpi/oppo_default_wallpaper.png";
                        FileHelper.Delete_File(targetFile);
                        targetFile = oppPath + "/wallpaper/res/drawable-xxhdpi/oppo_default_wallpaper.jpg";
                        Copy_File(sourceFile, targetFile, "桌面壁纸已导入");

                        btnWallpaper.Text = "√桌面壁纸";
                        break;
                    }
            }
        }

        private void Theme_Unzip(string sourceFile) {
            ProgressDialog pd = ProgressDialog.Show(this, "导入中", "正在解压主题，请稍候...", true);
            Task.Run(() => {
                string result = FileHelper.DeCompress(sourceFile, oppPath);
                if (result == "OK") {
                    string sourcePath = oppPath + "/icons";
                    result = FileHelper.DeCompress(sourcePath);
                    sourcePath = oppPath + "/com.oppo.launcher";
                    result = FileHelper.DeCompress(sourcePath);
                    sourcePath = oppPath + "/com.android.systemui";
                    result = FileHelper.DeCompress(sourcePath);
                    sourcePath = oppPath + "/wallpaper";
                    result = FileHelper.DeCompress(sourcePath);
                }
                RunOnUiThread(() => pd.Hide());
                if (string.IsNullOrEmpty(result) || result == "OK") {
                    RunOnUiThread(() => Toast.MakeText(this, "主题导入完毕", ToastLength.Long).Show());
                    RunOnUiThread(() => enableControls(false));
                }
                else {

                    RunOnUiThread(() => this.tvInfo.Text = $"错误：{result}");
                    RunOnUiThread(() => disableControls());
                }
            });
        }

        private void Copy_File(string sourceFile, string targetFile, string toastText) {
            string result = FileHelper.Copy_File(sourceFile, targetFile);

            if (result != "OK") {
                Toast.MakeText(this, $"出错：{result}", ToastLength.Long).Show();
                return;
            }
            Toast.MakeText(this, toastText, ToastLength.Short).Show();
        }

        private void onSelectFileClick(object sender, EventArgs e) {
            Button btn = (Button)sender;
            string type = (string)btn.Tag;
            Intent intent = new Intent(this, typeof(FilePickerActivity));
            intent.PutExtra(".ttf", ".theme");
            intent.PutExtra("initial_directory", "/");
            StartActivityForResult(intent, btn.Id);
        }

        private void onSelectImageClick(object sender, EventArgs e) {
            Button btn = (Button)sender;
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图片"), btn.Id);

        }

        /// <summary>
        /// 跳转到其它特殊处理
        /// </summary>
        private void onOtherButtonClick(object sender, EventArgs e) {
            Button btn = (Button)sender;
            string url = string.Empty;
            switch (btn.Id) {
                case Resource.Id.btnWiFiSignal: StartActivity(typeof(OppSignal)); break;
                case Resource.Id.btnBatteryInput: StartActivity(typeof(OppBattery)); break;
                case Resource.Id.btnToggleInput: StartActivity(typeof(OppToggle)); break;
                case Resource.Id.btnStabusInput: StartActivity(typeof(OppStatus)); break;
                case Resource.Id.btnIconInput: StartActivity(typeof(OppDesktop)); break;
                case Resource.Id.btnHelp: {
                        url = "http://www.alletix.net/android/tutorial/1780.aspx";
                        Utility.OpenUrl(this, url);
                        break;
                    }
            }
        }

        private void disableControls() {
            btnThemeInput.Enabled = false;
            btnIconInput.Enabled = false;
            btnWallpaper.Enabled = false;
            btnWiFiSignal.Enabled = false;
            btnToggleInput.Enabled = false;
            btnBatteryInput.Enabled = false;
            btnStatusInput.Enabled = false;
            btnThemeCreate.Enabled = false;
        }

        private void enableControls(bool check) {
            if ((check == true) && !File.Exists(oppPath + "/theme.xml")) {
                return;
            }

            btnThemeInput.Enabled = false;
            btnIconInput.Enabled = true;
            btnThemeCreate.Enabled = true;
            btnWallpaper.Enabled = true;
            btnWiFiSignal.Enabled = true;
            btnToggleInput.Enabled = true;
            btnBatteryInput.Enabled = true;
            btnStatusInput.Enabled = true;
            btnThemeCreate.Enabled = true;
        }


        protected override void OnStart() {
            base.OnStart();
            this.enableControls(true);
        }
    }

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

    [Activity(Label = "全覆盖图标", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MtzDesktopBlendImage : Activity {

        protected Button btnImagePickMul;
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
            Init();
        }

        private void OnPickManyClicked(object sender, EventArgs args) {
            Intent intent = new Intent(this, typeof(FilePickerActivity));
            intent.PutExtra(".ttf", ".jpg|.png");
            intent.PutExtra("initial_directory", "/");
            intent.PutExtra("mode", 2);
            StartActivityForResult(intent, 100);
        }

        protected void Init() {
        iconPath = rootPath + "/iMeihua/MtzTheme/icons/res/drawable-xxhdpi";
            xmlPath = rootPath + "/iMeihua/MtzTheme/icons/transform_config.xml";

            if (!File.Exists(xmlPath)) return;

            //满覆盖图片
            string strIconList = BlendImage_Read();

            if (string.IsNullOrEmpty(strIconList)) return;
            GridView_Show(strIconList);
        }

        protected void GridView_Show(string imageList) {
            List<myFileInfo> lstFiles = new List<myFileInfo>();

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

        protected string BlendImage_Read() {
            string imageList = string.Empty; ;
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
                var dir = data.GetStringExtra("selected_dir");

                Intent intent = new Intent(this, typeof(MultiGridView));
                intent.PutExtra("iconPath", dir);

                StartActivityForResult(intent, 200);
            }

            if (requestCode == 200) {
                string[] fileList = data.GetStringArrayExtra("fileList");

                if (fileList.Length < 1) return;

                //更改xml
                BlendXml_Edit();
                string mySource = string.Empty;
                string myTarget = string.Empty;
                string imageList = string.Empty;
                for (int s = 0; s < fileList.Length; s++) {
                    myTarget = $"{iconPath}/{s.ToString()}.png";
                    FileHelper.Copy_File(fileList[s], myTarget);
                    imageList += s.ToString() + ".png|";
                }

                GridView_Show(imageList.TrimEnd('|'));

                //添加到xml中
                BlendXml_Edit(imageList);//添加到xml文件中
            }

        }

        #endregion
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

                    foreach (XmlNode actv in xmldoc.DocumentElement) {
                        XmlNode xe = xmldocNew.DocumentElement.SelectSingleNode("//IconTransform");
                        xe.AppendChild(xmldocNew.ImportNode(actv, true));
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
            imageList = imageList.Substring(0, imageList.Length - 1);

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(xmlPath);

            XmlNode xmlNodes = xmldoc.SelectSingleNode("IconTransform/IconFilters");
            if (xmlNodes != null) {
                foreach (XmlNode xmlNode in xmlNodes) {
                    if (xmlNode.Attributes["name"].Value == "BlendImage") {
                        xmlNode.ChildNodes[0].Attributes[1].Value = imageList;
                        xmldoc.Save(xmlPath);
                        return;
                    }
                }
            }
        }



    }
}
