/*
 * Assembles a theme package in a fixed working folder on external storage. The user either imports
 * a package chosen in the file picker, which is unzipped there, or starts a blank theme from two
 * asset templates. Either path leaves description.xml in place, which InitControls treats as the
 * sign that editing can begin. Gallery images are copied in as wallpaper and lock screen files,
 * and Theme_Create zips the icons folder, writes title and author into description.xml and packs
 * the whole folder into a <title>.hwt file. Each picker is started with the clicked button's Id as
 * request code, which OnActivityResult switches on, and long file work runs on a background thread
 * behind a progress dialog.
 */
using System;
using System.IO;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.Provider;
using BrisaTec.Library;
using BrisaTec.FilePicker;


namespace BrisaTec.MyActivity
{
    [Activity(Label = "华为图标主题", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class HwtDesktop : Activity
    {
        protected Button btnThemeInput;
        protected Button btnThemeBlank;
        protected Button btnThemeCreate;
        protected Button btnIconInput;
        protected Button btnWallpaper;
        protected Button btnLockscreen;
        protected EditText edtTitle;
        protected EditText edtAuthor;
        /// <summary>
        /// Root of external storage; hwtPath is built from it in OnCreate.
        /// </summary>
        private string rootPath = global::Android.OS.Environment.ExternalStorageDirectory.Path;
        /// <summary>
        /// Working folder for the unpacked theme; it stays empty until OnCreate sets it, so every
        /// path built from it is only valid after OnCreate.
        /// </summary>
        private string hwtPath = string.Empty;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.HwtDesktop);

            hwtPath = rootPath + "/iMeihua/HwtTheme";

            this.btnThemeInput = this.FindViewById<Button>(Resource.Id.btnThemeInput);
            // Import goes through the file picker; the blank, create and icon buttons share
            // onOtherButtonClick, which dispatches on the sender's Id.
            this.btnThemeInput.Click += new EventHandler(onSelectFileClick);

            this.btnThemeBlank = this.FindViewById<Button>(Resource.Id.btnThemeBlank);
            this.btnThemeBlank.Click += new EventHandler(onOtherButtonClick);

            this.btnThemeCreate = this.FindViewById<Button>(Resource.Id.btnThemeCreate);
            this.btnThemeCreate.Click += new EventHandler(onOtherButtonClick);

            this.btnIconInput = this.FindViewById<Button>(Resource.Id.btnIconInput);
            this.btnIconInput.Click += new EventHandler(onOtherButtonClick);

            this.btnWallpaper = this.FindViewById<Button>(Resource.Id.btnPicture1);
            // Both image buttons share one handler; their Ids come back as request codes and
            // choose which wallpaper files OnActivityResult writes.
            this.btnWallpaper.Click += new EventHandler(onSelectImageClick);

            this.btnLockscreen = this.FindViewById<Button>(Resource.Id.btnPicture2);
            this.btnLockscreen.Click += new EventHandler(onSelectImageClick);

            this.edtTitle = this.FindViewById<EditText>(Resource.Id.edtTitle);
            this.edtAuthor = this.FindViewById<EditText>(Resource.Id.edtAuthor);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only Ok continues; Canceled returns quietly and any other result code throws
            // ArgumentOutOfRangeException.
            switch (resultCode)
            {
                case Result.Ok:
                    break;
                case Result.Canceled:
                    return;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(resultCode));
            }

            string file_Target = string.Empty;
            string file_Path = string.Empty;

            // The request code is the Id of the button that started the picker: the import
            // button's result carries a path extra set by the file picker, and every other code is
            // a gallery result whose content Uri is turned into a file path.
            switch (requestCode)
            {
                case Resource.Id.btnThemeInput:
                    file_Path = data.GetStringExtra("selected_dir");
                    break;
                default:
                    Android.Net.Uri uri = data.Data;
                    file_Path = ImagePathHelper.getPath(this, uri);
                    break;
            }



            // An empty or missing path stops here with a toast, before any file in the working
            // folder is touched.
            if (string.IsNullOrEmpty(file_Path) || !System.IO.File.Exists(file_Path))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            switch (requestCode)
            {
                case Resource.Id.btnThemeInput:
                    Theme_Unzip(file_Path);
                    // Passes false to skip the description.xml check, because extraction is still
                    // running on a background thread and may not have written that file yet.
                    InitControls(false);
                    return;



                // Removes any .png versions of the home wallpaper and its preview, then writes the
                // picked image as .jpg files; the preview copy is synchronous, while the wallpaper
                // copy runs in the background with a progress dialog and toast.
                case Resource.Id.btnPicture1:
                    file_Target = hwtPath + "/wallpaper/home_wallpaper_0.png";
                    FileHelper.Delete_File(file_Target);

                    file_Target = hwtPath + "/preview/preview_icons_0.png";
                    FileHelper.Delete_File(file_Target);

                    file_Target = hwtPath + "/preview/preview_icons_0.jpg";
                    FileHelper.Copy_File(file_Path, file_Target);

                    file_Target = hwtPath + "/wallpaper/home_wallpaper_0.jpg";
                    Copy_File(file_Path, file_Target, "桌面壁纸已导入");

                    // The check mark prefix on the label marks the image as imported; it is set as
                    // soon as the background copy starts.
                    btnWallpaper.Text = "√桌面壁纸";
                    break;

                // Same pattern for the lock screen: .png versions of the wallpaper, its preview
                // and the cover are deleted, then the image is copied to cover.jpg,
                // preview/unlock_wallpaper_0.jpg and, in the background,
                // wallpaper/unlock_wallpaper_0.jpg.
                case Resource.Id.btnPicture2:
                    file_Target = hwtPath + "/wallpaper/unlock_wallpaper_0.png";
                    FileHelper.Delete_File(file_Target);

                    file_Target = hwtPath + "/preview/preview_unlock_0.png";
                    FileHelper.Delete_File(file_Target);

                    file_Target = hwtPath + "/preview/cover.png";
                    FileHelper.Delete_File(file_Target);

                    file_Target = hwtPath + "/preview/cover.jpg";
                    FileHelper.Copy_File(file_Path, file_Target);

                    file_Target = hwtPath + "/preview/unlock_wallpaper_0.jpg";
                    FileHelper.Copy_File(file_Path, file_Target);

                    file_Target = hwtPath + "/wallpaper/unlock_wallpaper_0.jpg";
                    Copy_File(file_Path, file_Target, "锁屏壁纸已导入");

                    btnLockscreen.Text = "√锁屏壁纸";
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Copies one file on a new thread behind an indeterminate progress dialog; the toast and
        /// the dismiss are posted back with RunOnUiThread because views may only be touched on the
        /// UI thread. The caller returns before the copy ends.
        /// </summary>
        private void Copy_File(string sourceFile, string targetFile, string toastText)
        {
            ProgressDialog dialog = ProgressDialog.Show(this, "复制中", "正在导入文件，请稍候...", true);

            new Thread(new ThreadStart(delegate
            {
                FileHelper.Copy_File(sourceFile, targetFile);

                RunOnUiThread(() => Toast.MakeText(this, toastText, ToastLength.Long).Show());

                RunOnUiThread(() => dialog.Dismiss());
            })).Start();
        }

        /// <summary>
        /// Seeds the working folder from two asset templates, then InitControls(true) enables
        /// editing once description.xml exists.
        /// </summary>
        private void Theme_Blank()
        {
            string targetFile = string.Empty;

            targetFile = hwtPath + "/description.xml";
            FileHelper.Copy_AssetsFile(this, "Huawei/description.xml", targetFile);

            targetFile = hwtPath + "/icons/config.xml";
            FileHelper.Copy_AssetsFile(this, "Huawei/config.xml", targetFile);

            InitControls(true);
        }

        private void Theme_Create()
        {
            // Title and author are trimmed and both must be non-empty; the title also becomes the
            // output file name.
            string themeTitle = edtTitle.Text.Trim();
            if (themeTitle.Length < 1)
            {
                Toast.MakeText(this, "请填写主题名称", ToastLength.Long).Show();
                return;
            }

            string themeAuth = edtAuthor.Text.Trim();
            if (themeAuth.Length < 1)
            {
                Toast.MakeText(this, "请填写主题作者", ToastLength.Long).Show();
                return;
            }


            string result = string.Empty;
            string sourceFile = hwtPath + @"/icons";
            string targetFile = hwtPath + @"/icons.zip";
            // Output folder for the finished .hwt file, resolved on the UI thread before the
            // worker starts.
            string targetPath = FileHelper.GetSavePath(this);

            // Editing controls are disabled here and this method never re-enables them.
            disableControls();

            ProgressDialog dialog = ProgressDialog.Show(this, "生成中", "正在生成主题，请稍候...", true);

            new Thread(new ThreadStart(delegate
            {
                // DotNetCompress returns the string OK on success and otherwise a message that
                // ends up in the error toast. On success the icons folder is swapped for its zip,
                // kept under the name icons with no extension, which is the form Theme_Unzip looks
                // for when it finds a plain file called icons.
                result = FileHelper.DotNetCompress(sourceFile, targetFile);
                if (result == "OK")
                {
                    if (!File.Exists(targetFile))
                    {
                        // If the zip is missing despite OK, the dialog closes with no toast and
                        // the icons folder is left in place.
                        RunOnUiThread(() => dialog.Dismiss());
                        return;
                    }

                    FileHelper.Directory_Delete(sourceFile);

                    FileHelper.Move_File(targetFile, sourceFile);

                    disableControls();
                    // description.xml is edited from this worker thread; the same text goes into
                    // title and title-cn, and the author into author and designer.
                    ThemeInfo_Edit("title", themeTitle);
                    ThemeInfo_Edit("title-cn", themeTitle);
                    ThemeInfo_Edit("author", themeAuth);
                    ThemeInfo_Edit("designer", themeAuth);

                    // Packs the whole working folder, e.g. title Summer gives <save
                    // path>/Summer.hwt; result is overwritten, so the toast reports this second
                    // compression.
                    targetFile = targetPath + "/" + themeTitle + ".hwt";
                    result = FileHelper.DotNetCompress(hwtPath, targetFile);
                }

                RunOnUiThread(() => Toast.MakeText(this, result == "OK" ? "成功保存在" + targetPath : "错误：" + result, ToastLength.Long).Show());

                RunOnUiThread(() => dialog.Dismiss());
            })).Start();
        }

        /// <summary>
        /// Prefixes // to the node name, e.g. title becomes //title, and hands it to XmlHelper for
        /// description.xml in the working folder.
        /// </summary>
        private void ThemeInfo_Edit(string nodeName, string nodeValue)
        {
            string xmlFile = hwtPath + "/description.xml";
            nodeName = "//" + nodeName;
            XmlHelper xml = new XmlHelper(xmlFile);
            xml.SetNodeValue(nodeName, nodeValue);
        }

        /// <summary>
        /// Unpacks a chosen package into the working folder on a background thread. If the package
        /// held a plain file named icons, it is renamed icons.zip and extracted into an icons
        /// folder at that same path, and the zip is deleted only when this second extraction
        /// reports OK.
        /// </summary>
        private void Theme_Unzip(string sourceFile)
        {
            ProgressDialog dialog = ProgressDialog.Show(this, "导入中", "正在导入主题，请稍候...", true);

            new Thread(new ThreadStart(delegate
            {
                string result = FileHelper.DeCompress(sourceFile, hwtPath);
                if (result == "OK")
                {
                    string file_Hwt = hwtPath + @"/icons";
                    string file_Dir = hwtPath + @"/icons";
                    if (System.IO.File.Exists(file_Hwt))
                    {
                        string file_Zip = hwtPath + @"/icons.zip";
                        System.IO.File.Move(file_Hwt, file_Zip);
                        result = FileHelper.DeCompress(file_Zip, file_Dir);
                        if (result == "OK")
                        {
                            System.IO.File.Delete(file_Zip);
                        }
                    }
                }

                RunOnUiThread(() => Toast.MakeText(this, result == "OK" ? "主题导入完毕" : "错误：" + result, ToastLength.Long).Show());

                RunOnUiThread(() => dialog.Dismiss());
            })).Start();
        }

        /// <summary>
        /// The file-type filter comes from the button's Tag, the picker starts at the file-system
        /// root, and the button Id is the request code.
        /// </summary>
        private void onSelectFileClick(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            string fileExt = (string)btn.Tag;

            Intent intent = new Intent(this, typeof(FilePickerActivity));
            intent.PutExtra("file_types", fileExt);
            intent.PutExtra("initial_directory", @"/");
            StartActivityForResult(intent, btn.Id);
        }

        private void onOtherButtonClick(object sender, EventArgs e)
        {
            Button btn = (Button)sender;

            switch (btn.Id)
            {
                case Resource.Id.btnThemeBlank:
                    this.Theme_Blank();
                    break;
                case Resource.Id.btnIconInput:
                    StartActivity(typeof(HwtDesktopIcon));
                    break;
                case Resource.Id.btnThemeCreate:
                    this.Theme_Create();
                    break;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Without this file in the app's private files folder, the user is sent to Setting
            // with a hint; InitControls still runs below.
            if (!File.Exists("/data/data/net.alletix.BrisaTec/files/AppUser.xml"))
            {
                Toast.MakeText(this, "先选择要修改图标的第三方应用才能制作主题。", ToastLength.Long).Show();
                StartActivity(typeof(Setting));
            }

            // Runs on every start, so controls are enabled again after returning from other
            // activities whenever description.xml exists.
            InitControls(true);
        }

        /// <summary>
        /// With check true nothing changes unless description.xml exists in the working folder;
        /// otherwise the setup buttons are disabled and the editing controls enabled, the state
        /// once a theme has been started or imported.
        /// </summary>
        private void InitControls(bool check)
        {
            if (check == true && !System.IO.File.Exists(hwtPath + "/description.xml"))
            {
                return;
            }

            btnThemeBlank.Enabled = false;
            btnThemeInput.Enabled = false;

            btnThemeCreate.Enabled = true;
            btnIconInput.Enabled = true;
            btnWallpaper.Enabled = true;
            btnLockscreen.Enabled = true;

            edtAuthor.Enabled = true;
            edtTitle.Enabled = true;
        }

        private void disableControls()
        {
            btnThemeCreate.Enabled = false;
            btnIconInput.Enabled = false;
            btnWallpaper.Enabled = false;
            btnLockscreen.Enabled = false;

            edtAuthor.Enabled = false;
            edtTitle.Enabled = false;
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back finishes the activity and returns true so the event is consumed.
            if (keyCode == Keycode.Back)
            {
                Finish();
                return true;
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }
        }

        private void onSelectImageClick(object sender, EventArgs e)
        {
            // Replaces the Activity's Intent property with a GET_CONTENT request for any image and
            // shows it in a chooser; the button Id comes back as requestCode.
            Button btn = (Button)sender;

            //打开系统相册，选择图片
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图片"), btn.Id);
        }
    }
}
