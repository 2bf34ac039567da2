/*
 * Builds a theme package from a working folder at rootPath/iMeihua/MtzTheme: the user either
 * imports an existing package or starts from a blank description.xml, adds wallpapers and icons,
 * then saves a named .mtz file. Buttons pass their own Id as the request code of
 * StartActivityForResult, so OnActivityResult can tell which picker returned and where the chosen
 * file goes. Slow file work (copying, unzipping, zipping) runs on a new Thread behind a
 * ProgressDialog, and each toast and dismiss is posted back with RunOnUiThread. InitControls and
 * disableControls toggle the editing controls, and the presence of description.xml decides whether
 * editing is unlocked.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;
using BrisaTec.Library;
using BrisaTec.FilePicker;
using BrisaTec.MyActivity;
using System.IO;
using System.Threading;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.PM;

using Android.Runtime;
namespace BrisaTec.MyActivity
{
    [Activity(Label = "小米图标主题", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MtzDesktop : Activity
    {
        protected Button btnThemeInput;
        protected Button btnThemeBlank;
        protected Button btnThemeCreate;
        protected Button btnIconInput;
        protected Button btnBlendImage;
        protected Button btnWallpaper;
        protected Button btnLockscreen;

        protected EditText edtTitle;
        protected EditText edtAuthor;

        protected RadioButton rabtMIUI7;
        protected RadioButton rabtMIUI8;

        /// <summary>
        /// Root of external storage; mtzPath is built from it in OnCreate, and every theme file
        /// path below is built from mtzPath.
        /// </summary>
        string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        string mtzPath = string.Empty;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MtzDesktop);
            mtzPath = rootPath + "/iMeihua/MtzTheme";

            btnThemeInput = FindViewById<Button>(Resource.Id.btnThemeInput);
            btnThemeInput.Click += onSelectFileClick;
            btnThemeBlank = FindViewById<Button>(Resource.Id.btnThemeBlank);
            btnThemeBlank.Click += onOtherButtonClick;
            btnThemeCreate = FindViewById<Button>(Resource.Id.btnThemeCreate);
            btnThemeCreate.Click += onOtherButtonClick;
            btnIconInput = FindViewById<Button>(Resource.Id.btnIconInput);
            btnIconInput.Click += onOtherButtonClick;
            btnBlendImage = FindViewById<Button>(Resource.Id.btnBlendImage);
            btnBlendImage.Click += onOtherButtonClick;
            btnWallpaper = FindViewById<Button>(Resource.Id.btnPicture1);
            btnWallpaper.Click += onSelectImageClick;
            btnLockscreen = FindViewById<Button>(Resource.Id.btnPicture2);
            btnLockscreen.Click += onSelectImageClick;

            edtTitle = FindViewById<EditText>(Resource.Id.edtTitle);
            edtAuthor = FindViewById<EditText>(Resource.Id.edtAuthor);
            rabtMIUI7 = FindViewById<RadioButton>(Resource.Id.rabtMIUI7);
            rabtMIUI8 = FindViewById<RadioButton>(Resource.Id.rabtMIUI8);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only Ok continues; Canceled returns quietly, and any other result code throws
            // ArgumentOutOfRangeException.
            bool isValid = false;
            switch (resultCode)
            {
                case Result.Ok:
                    isValid = true;
                    break;
                case Result.Canceled:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("resultCode");
            }
            if (!isValid)
            {
                return;
            }

            string sourceFile = string.Empty;
            string targetFile = string.Empty;

            // The file picker returns a path string in the selected_dir extra, while the image
            // chooser returns a content Uri that ImagePathHelper turns into a file path.
            if (requestCode == Resource.Id.btnThemeInput)
            {
                sourceFile = data.GetStringExtra("selected_dir");
            }
            else
            {
                Android.Net.Uri uri = data.Data;
                sourceFile = ImagePathHelper.getPath(this, uri);
            }
            // A null, empty or missing path stops here with a toast, before any file under mtzPath
            // is touched.
            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            switch (requestCode)
            {
                // Passing false enables the editing controls without checking for description.xml;
                // Theme_Unzip only starts its thread, so extraction may still be running when the
                // controls unlock.
                case Resource.Id.btnThemeInput:
                    Theme_Unzip(sourceFile);
                    InitControls(false);
                    break;
                case Resource.Id.btnPicture1:
                    // Wallpaper import: the old PNG preview is deleted, the picture is copied
                    // synchronously as a JPG preview, and the background Copy_File writes
                    // default_wallpaper.jpg and shows the toast when done; the button text is
                    // marked at once.
                    targetFile = mtzPath + "/wallpaper/preview_miwallpaper_0.png";
                    FileHelper.Delete_File(targetFile);

                    targetFile = mtzPath + "/preview/preview_miwallpaper_0.jpg";
                    FileHelper.Copy_File(sourceFile, targetFile);

                    targetFile = mtzPath + "/wallpaper/default_wallpaper.jpg";
                    Copy_File(sourceFile, targetFile, "桌面壁纸已导入");
                    btnWallpaper.Text = "√桌面壁纸";
                    break;
                case Resource.Id.btnPicture2:
                    // Same three steps as the wallpaper case, using the lockscreen preview names
                    // and default_lock_wallpaper.jpg.
                    targetFile = mtzPath + "/wallpaper/preview_lockscreen_0.png";
                    FileHelper.Delete_File(targetFile);

                    targetFile = mtzPath + "/preview/preview_lockscreen_0.jpg";
                    FileHelper.Copy_File(sourceFile, targetFile);
                    targetFile = mtzPath + "/wallpaper/default_lock_wallpaper.jpg";
                    Copy_File(sourceFile, targetFile, "锁屏壁纸已导入");
                    btnLockscreen.Text = "√锁屏壁纸";
                    break;
                case Resource.Id.btnThemeBlank:
                    break;
            }
        }

        /// <summary>
        /// Copies one file on a background thread while an indeterminate ProgressDialog is shown;
        /// the toast and the dismiss are posted to the UI thread because views may only be touched
        /// there.
        /// </summary>
        private void Copy_File(string sourceFile, string targetFile, string toastText)
        {
            ProgressDialog progressDialog = ProgressDialog.Show(this, "复制中", "正在导入文件，请稍候...", true);
            new Thread(new ThreadStart(delegate
            {
                FileHelper.Copy_File(sourceFile, targetFile);
                RunOnUiThread(() => { Toast.MakeText(this, toastText, ToastLength.Long).Show(); });
                RunOnUiThread(() => { progressDialog.Dismiss(); });
            })).Start();
        }

        /// <summary>
        /// Seeds a new theme from app assets with a description.xml and an icons preview, then
        /// calls InitControls(true), which unlocks editing once the copied description.xml is
        /// found.
        /// </summary>
        private void Theme_Blank()
        {
            string targetFile = mtzPath + "/description.xml";
            FileHelper.Copy_AssetsFile(this, "Xiaomi/Font/description.xml", targetFile);

            targetFile = mtzPath + "/preview/preview_icons_0.jpg";
            FileHelper.Copy_AssetsFile(this, "Preview.jpg", targetFile);

            InitControls(true);
        }

        private void Theme_Create()
        {
            // Title and author are trimmed; an empty or whitespace-only value shows a toast and
            // returns before any control is disabled or thread started.
            string title = edtTitle.Text.Trim();
            if (title.Length < 1)
            {
                Toast.MakeText(this, "请填写主题名称", ToastLength.Long).Show();
                return;
            }

            string author = edtAuthor.Text.Trim();
            if (author.Length < 1)
            {
                Toast.MakeText(this, "请填写主题作者", ToastLength.Long).Show();
                return;
            }

            // Version written to description.xml: "4" unless rabtMIUI8 is checked, then "8"; with
            // rabtMIUI7 or neither checked it stays "4".
            string uiVersion = "4";
            if (rabtMIUI8.Checked)
            {
                uiVersion = "8";
            }

            string result = string.Empty;
            string sourceFile = mtzPath + "/icons";
            string targetFile = mtzPath + "/icons.zip";
            // The save folder is read here on the UI thread before the worker starts, and the
            // closure below captures it along with title, author and uiVersion.
            string targetPath = FileHelper.GetSavePath(this);

            disableControls();

            ProgressDialog progressDialog = ProgressDialog.Show(this, "生成中", "正在生成主题，请稍候...", true);
            new Thread(new ThreadStart(delegate
            {
                // Step one packs the icons folder into icons.zip; on "OK" the folder is deleted
                // and the zip is moved to the old folder path, so icons becomes a single archive
                // file with no extension.
                result = FileHelper.DotNetCompress(sourceFile, targetFile);
                if (result == "OK")
                {
                    // If the archive is missing despite "OK", the dialog is dismissed with no
                    // toast and nothing else changes.
                    if (!File.Exists(targetFile))
                    {
                        RunOnUiThread(() => { progressDialog.Dismiss(); });
                        return;
                    }
                    FileHelper.Directory_Delete(sourceFile);
                    FileHelper.Move_File(targetFile, sourceFile);
                    disableControls();

                    // Metadata is written before the second compress so the packed description.xml
                    // holds the new values; author fills both author and designer.
                    ThemeInfo_Edit("title", title);
                    ThemeInfo_Edit("uiVersion", uiVersion);
                    ThemeInfo_Edit("author", author);
                    ThemeInfo_Edit("designer", author);

                    // Step two packs the whole working folder; for title "Blue" the output is
                    // targetPath/Blue.mtz. The toast below reports this second result, or the
                    // first one if packing icons did not return "OK".
                    targetFile = targetPath + "/" + title + ".mtz";
                    result = FileHelper.DotNetCompress(mtzPath, targetFile);
                }
                RunOnUiThread(() => { Toast.MakeText(this, result == "OK" ? "成功保存在" + targetPath : "错误：" + result, ToastLength.Long).Show(); });
                RunOnUiThread(() => { progressDialog.Dismiss(); });
            })).Start();
        }

        /// <summary>
        /// Prepends "//" so the name becomes an XPath matching the node at any depth, e.g. "title"
        /// becomes "//title"; a new XmlHelper is created on description.xml for each call.
        /// </summary>
        private void ThemeInfo_Edit(string nodeName, string nodeValue)
        {
            string xmlFile = mtzPath + "/description.xml";
            nodeName = "//" + nodeName;
            XmlHelper xmlHelper = new XmlHelper(xmlFile);
            xmlHelper.SetNodeValue(nodeName, nodeValue);
        }

        /// <summary>
        /// Unpacks a chosen package into mtzPath on a worker thread. If the package held icons as a
        /// single file rather than a folder, that file is renamed to icons.zip, unpacked into a
        /// folder named icons, and the zip removed only when that second unpack reports "OK".
        /// </summary>
        private void Theme_Unzip(string sourceFile)
        {
            ProgressDialog progressDialog = ProgressDialog.Show(this, "导入中", "正在导入主题，请稍候...", true);
            new Thread(new ThreadStart(delegate
            {
                string result = FileHelper.DeCompress(sourceFile, mtzPath);
                if (result == "OK")
                {
                    string srcFile = mtzPath + "/icons";
                    string desFile = mtzPath + "/icons";
                    // File.Exists is false for a directory, so an icons folder that is already
                    // unpacked is left alone.
                    if (File.Exists(srcFile))
                    {
                        string file = mtzPath + "/icons.zip";
                        File.Move(srcFile, file);

                        result = FileHelper.DeCompress(file, desFile);
                        if (result == "OK")
                        {
                            File.Delete(file);
                        }
                    }
                }
                RunOnUiThread(() => { Toast.MakeText(this, result == "OK" ? "主题导入完毕" : "错误：" + result, ToastLength.Long).Show(); });
                RunOnUiThread(() => { progressDialog.Dismiss(); });
            })).Start();
        }

        private void onSelectFileClick(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            // The button's Tag holds the file-type filter passed to the picker; its Id becomes the
            // request code checked in OnActivityResult.
            string ext = (string)button.Tag;
            Intent intent = new Intent(this, typeof(FilePickerActivity));
            intent.PutExtra("file_types", ext);  //make sure file filter
            intent.PutExtra("initial_directory", "/");
            StartActivityForResult(intent, button.Id);
        }

        private void onOtherButtonClick(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            switch (button.Id)
            {
                case Resource.Id.btnThemeBlank:
                    Theme_Blank();
                    break;
                case Resource.Id.btnIconInput:
                    StartActivity(typeof(MtzDesktopIcon));
                    break;
                case Resource.Id.btnBlendImage:
                    StartActivity(typeof(MtzDesktopBlendImage));
                    break;
                case Resource.Id.btnThemeCreate:
                    Theme_Create();
                    break;
            }
        }

        /// <summary>
        /// Runs each time the screen becomes visible, including on return from Setting or the icon
        /// screens. Without AppUser.xml the Setting screen is opened with a toast;
        /// InitControls(true) still runs afterwards.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (!File.Exists("/data/data/net.alletix.BrisaTec/files/AppUser.xml"))
            {
                Toast.MakeText(this, "先选择要修改图标的第三方应用才能制作主题。", ToastLength.Long).Show();
                StartActivity(typeof(Setting));
            }

            InitControls(true);
        }

        private void InitControls(bool check)
        {
            // With check true and no description.xml, controls keep their current state; otherwise
            // the two start buttons are disabled and every editing control enabled.
            if (check && !File.Exists(mtzPath + "/description.xml"))
            {
                return;
            }

            btnThemeBlank.Enabled = false;
            btnThemeInput.Enabled = false;

            btnThemeCreate.Enabled = true;
            btnIconInput.Enabled = true;
            btnBlendImage.Enabled = true;
            btnWallpaper.Enabled = true;
            btnLockscreen.Enabled = true;
            edtAuthor.Enabled = true;
            edtTitle.Enabled = true;
            rabtMIUI7.Enabled = true;
            rabtMIUI8.Enabled = true;
        }

        /// <summary>
        /// Locks the editing controls while Theme_Create runs; the two start buttons are left as
        /// they are.
        /// </summary>
        private void disableControls()
        {
            btnThemeCreate.Enabled = false;
            btnIconInput.Enabled = false;
            btnBlendImage.Enabled = false;
            btnWallpaper.Enabled = false;
            btnLockscreen.Enabled = false;
            edtAuthor.Enabled = false;
            edtTitle.Enabled = false;
            rabtMIUI7.Enabled = false;
            rabtMIUI8.Enabled = false;
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back finishes the activity and consumes the key; all other keys go to the base
            // handler.
            if (keyCode == Keycode.Back)
            {
                this.Finish();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        private void onSelectImageClick(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            // Assigns to the activity's own Intent property and then wraps it in a chooser; the
            // button Id, btnPicture1 or btnPicture2, routes the result.
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(
            Intent.CreateChooser(Intent, "选择图片"), button.Id);
        }
    }
}
