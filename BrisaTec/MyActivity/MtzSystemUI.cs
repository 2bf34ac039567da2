/*
 * Builds a status-bar theme package in a fixed working folder on external storage. The user first
 * imports an archive or seeds a blank template from app assets. They then add two preview images,
 * open screens for signal, status, toggle and battery resources, and fill in title and author
 * before packing the folder into a .mtz file. Picker results are routed by the id of the launching
 * button, used as the request code. Import, image copy and packaging run on background tasks that
 * post their UI updates back to the main thread. Whether description.xml exists decides button
 * state on each OnStart, and Theme_Create rewrites that file before zipping.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using System.Threading.Tasks;

using BrisaTec.Library;
using BrisaTec.FilePicker;
using System.IO;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "小米状态栏", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MtzSystemUI : Activity
    {
        private string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        /// <summary>
        /// Set in OnCreate. Import, template seeding, preview copies, description edits and
        /// packaging all operate under this folder.
        /// </summary>
        private string mtzPath = string.Empty;

        //状态栏图标
        protected Button btnThemeInput;
        protected Button btnThemeBlank;
        protected Button btnThemeCreate;
        protected Button btnSignalInput;
        protected Button btnStatusInput;
        protected Button btnToggleInput;
        protected Button btnBatteryInput;

        protected Button btnPreview1;
        protected Button btnPreview2;

        //主题描述
        protected EditText edtTitle;
        protected EditText edtAuthor;

        /// <summary>
        /// These two options decide the uiVersion value that Theme_Create writes into
        /// description.xml.
        /// </summary>
        protected RadioButton rabtMIUI7;
        protected RadioButton rabtMIUI8;
        protected TextView tvInfo;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.MtzSystemUI);

            mtzPath = rootPath + "/iMeihua/MtzSystemUI";
            btnThemeInput = FindViewById<Button>(Resource.Id.btnThemeInput);
            btnThemeInput.Click += onSelectFileClick;

            btnThemeBlank = FindViewById<Button>(Resource.Id.btnThemeBlank);
            btnThemeBlank.Click += onOtherButtonClick;

            btnThemeCreate = FindViewById<Button>(Resource.Id.btnThemeCreate);
            btnThemeCreate.Click += onOtherButtonClick;

            btnSignalInput = FindViewById<Button>(Resource.Id.btnSignalInput);
            btnSignalInput.Click += onOtherButtonClick;

            btnStatusInput = FindViewById<Button>(Resource.Id.btnStabusInput);
            btnStatusInput.Click += onOtherButtonClick;

            btnToggleInput = FindViewById<Button>(Resource.Id.btnToggleInput);
            btnToggleInput.Click += onOtherButtonClick;

            btnBatteryInput = FindViewById<Button>(Resource.Id.btnBatteryInput);
            btnBatteryInput.Click += onOtherButtonClick;

            btnPreview1 = FindViewById<Button>(Resource.Id.btnPicture1);
            btnPreview1.Click += onSelectImageClick;

            btnPreview2 = FindViewById<Button>(Resource.Id.btnPicture2);
            btnPreview2.Click += onSelectImageClick;

            edtTitle = FindViewById<EditText>(Resource.Id.edtTitle);
            edtAuthor = FindViewById<EditText>(Resource.Id.edtAuthor);
            rabtMIUI7 = FindViewById<RadioButton>(Resource.Id.rabtMIUI7);
            rabtMIUI8 = FindViewById<RadioButton>(Resource.Id.rabtMIUI8);
            tvInfo = FindViewById<TextView>(Resource.Id.tvInfo);

        }

        /// <summary>
        /// Unlike the image requests, the theme-input request returns a path from the file picker
        /// rather than a content URI. Any result other than Ok or Canceled throws, and Canceled
        /// returns without changes.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode != Result.Ok && resultCode != Result.Canceled)
                throw new ArgumentOutOfRangeException("resultCode");
            if (resultCode != Result.Ok)
                return;

            string sourceFile = string.Empty;
            string targetFile = string.Empty;

            if (requestCode == Resource.Id.btnThemeInput)
            {
                //得到选择文件夹的路径
                sourceFile = data.GetStringExtra("selected_dir");
            }
            else
            {
                Android.Net.Uri uri = data.Data;
                sourceFile = ImagePathHelper.getPath(this, uri);
            }

            // A missing or nonexistent path stops processing after a toast, before any copy or
            // extraction starts.
            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            switch (requestCode)
            {
                case Resource.Id.btnThemeInput:
                    Theme_Unzip(sourceFile);
                    break;

                // Each preview button writes to its own fixed file name, so picking again targets
                // the same path.
                case Resource.Id.btnPicture1:
                    targetFile = mtzPath + "/preview/preview_statusbar_0.jpg";
                    Copy_File(sourceFile, targetFile, "预览图1已导入");

                    btnPreview1.Text = "√预览图1";
                    break;

                case Resource.Id.btnPicture2:
                    targetFile = mtzPath + "/preview/preview_statusbar_1.jpg";
                    Copy_File(sourceFile, targetFile, "预览图2已导入");

                    btnPreview2.Text = "√预览图2";
                    break;


            }
        }

        /// <summary>
        /// Shows a progress dialog and performs the copy on a background task. The toast is queued
        /// before the dismiss, and the toast text does not depend on what FileHelper.Copy_File
        /// returns.
        /// </summary>
        private void Copy_File(string sourceFile, string targetFile, string toastText)
        {
            //开启一个进度条
            ProgressDialog progressDialog = ProgressDialog.Show(this, "复制中", "正在导入文件，请稍候...", true);

            Task.Run(() =>
            {
                FileHelper.Copy_File(sourceFile, targetFile);
                //在主线程中显示数据
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, toastText, ToastLength.Long).Show();
                });
                RunOnUiThread(() => { progressDialog.Dismiss(); });
                //关闭进度条
            });
        }

        //添加一个空白主题
        private void Theme_Blank()
        {
            string targetFile = mtzPath + "/description.xml";
            FileHelper.Copy_AssetsFile(this, @"Xiaomi/Font/description.xml", targetFile);

            targetFile = mtzPath + "/preview/preview_statusbar_0.jpg";
            FileHelper.Copy_AssetsFile(this, "Preview.jpg", targetFile);

            targetFile = mtzPath + "/preview/preview_statusbar_1.jpg";
            FileHelper.Copy_AssetsFile(this, "Preview.jpg", targetFile);

            enableControls(true);
        }

        //创建主题
        private void Theme_Create()
        {
            //非空判断
            string themeTitle = edtTitle.Text.Trim();
            if (themeTitle.Length < 1)
            {
                Toast.MakeText(this, "请填写主题名称", ToastLength.Long).Show();
                return;
            }
            string themeAuthor = edtAuthor.Text.Trim();
            if (themeAuthor.Length < 1)
            {
                Toast.MakeText(this, "请填写主题作者", ToastLength.Long).Show();
                return;
            }

            // The value is "8" only when the second option is checked. Any other state, including
            // neither option checked, writes "4".
            string ui_version = "4";
            if (rabtMIUI8.Checked)
            {
                ui_version = "8";
            }

            string strResult = string.Empty;
            string targetFile = mtzPath + "/icons.zip";

            string targetPath = FileHelper.GetSavePath(this);

            //disable controls
            disableControls();

            //开启一个进度条
            ProgressDialog progressDialog = ProgressDialog.Show(this, "生成中", "正在生成主题，请稍候...", true);

            Task.Run(() =>
            {
                string sourceThemeFolder = mtzPath + @"/com.android.systemui";
                //压缩com.android.systemui
                strResult = FileHelper.Compress(sourceThemeFolder, "DotNet");

                ThemeInfo_Edit("title", themeTitle);
                ThemeInfo_Edit("author", themeAuthor);
                // The designer node receives the author name as well.
                ThemeInfo_Edit("designer", themeAuthor);
                ThemeInfo_Edit("uiVersion", ui_version);


                // The trimmed title becomes the file name, so a title such as "Blue" produces
                // Blue.mtz in the save path.
                targetFile = targetPath + @"/" + themeTitle + ".mtz";
                if (string.IsNullOrEmpty(strResult) || strResult == "OK")
                    strResult = FileHelper.DotNetCompress(mtzPath, targetFile);


                //在主线程中显示数据
                RunOnUiThread(() => { progressDialog.Dismiss(); enableControls(false); });
                //关闭进度条

                //判断
                if (strResult == "OK")
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "成功保存在" + targetPath, ToastLength.Long).Show();
                    });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        // Errors are written to the info text view rather than shown as a toast,
                        // so they stay visible.
                        tvInfo.Text = "错误：" + strResult;
                    });
                }
            });
        }

        // edit description
        private void ThemeInfo_Edit(string nodeName, string nodeValue)
        {
            string targetFile = mtzPath + "/description.xml";
            nodeName = "//" + nodeName;
            XmlHelper xmlHelper = new XmlHelper(targetFile);
            xmlHelper.SetNodeValue(nodeName, nodeValue);
        }

        /// <summary>
        /// Extracts the archive into the working folder without clearing it first, so files left
        /// over from earlier sessions stay in place. It then extracts the nested
        /// com.android.systemui entry. A null, empty or "OK" result counts as success, and anything
        /// else is shown as error text.
        /// </summary>
        private void Theme_Unzip(string sourceFile)
        {
            //开启一个进度条
            ProgressDialog progressDialog = ProgressDialog.Show(this, "导入中", "正在解压主题，请稍候...", true);

            Task.Run(() =>
            {
                string result = FileHelper.DeCompress(sourceFile, mtzPath);
                if (result == "OK")
                {
                    string sourceThemeFile = mtzPath + "/com.android.systemui";

                    result = FileHelper.DeCompress(sourceThemeFile);
                }

                RunOnUiThread(() =>
                {
                    progressDialog.Dismiss();
                });
                //导入完毕
                //判断
                if (string.IsNullOrEmpty(result) || result == "OK")
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "主题导入完毕", ToastLength.Long).Show();
                    });
                    RunOnUiThread(() =>
                    {
                        enableControls(false);
                    });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        tvInfo.Text = "错误：" + result;
                    });
                    // disableControls does not touch the theme-input and blank buttons, so their
                    // current state is kept after a failed import.
                    RunOnUiThread(() =>
                    {
                        disableControls();
                    });
                }
            });
        }

        private void onSelectFileClick(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            // The file-type filter is read from the button's Tag, so it must be set in the layout.
            // A missing Tag passes null as the filter.
            string filter = (string)button.Tag;
            Intent intent = new Intent(this, typeof(FilePickerActivity));
            //需要筛选文件传的参数
            intent.PutExtra("file_types", filter);
            intent.PutExtra("initial_directory", "/");
            StartActivityForResult(intent, button.Id);
        }

        /// <summary>
        /// Resource buttons open their own screens. The blank and create buttons run local methods
        /// on the UI thread.
        /// </summary>
        private void onOtherButtonClick(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            switch (button.Id)
            {
                case Resource.Id.btnSignalInput:
                    StartActivity(typeof(MtzSystemUISignal));
                    break;
                case Resource.Id.btnStabusInput:
                    StartActivity(typeof(MtzSystemUIStatus));
                    break;
                case Resource.Id.btnToggleInput:
                    StartActivity(typeof(MtzSystemUIToggle));
                    break;

                case Resource.Id.btnThemeBlank:
                    Theme_Blank();
                    break;
                case Resource.Id.btnBatteryInput:
                    StartActivity(typeof(MtzSystemUIBattery));
                    break;

                case Resource.Id.btnThemeCreate:
                    Theme_Create();
                    break;

            }
        }

        /// <summary>
        /// Re-evaluates button state every time the activity comes to the front, including on
        /// return from pickers and sub-screens.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            enableControls(true);
        }

        /// <summary>
        /// With check true, nothing changes unless description.xml exists. Once a theme is present,
        /// both the import and blank-template buttons are disabled, and all editing, preview and
        /// create controls are enabled.
        /// </summary>
        private void enableControls(bool check)
        {
            //检测登地主题的合法性
            if (check && (System.IO.File.Exists(mtzPath + "/description.xml") == false))
            {
                return;
            }

            btnThemeBlank.Enabled = false;

            btnThemeInput.Enabled = false;

            btnThemeCreate.Enabled = true;
            btnSignalInput.Enabled = true;
            btnStatusInput.Enabled = true;
            btnToggleInput.Enabled = true;
            btnBatteryInput.Enabled = true;

            btnPreview1.Enabled = true;
            btnPreview2.Enabled = true;

            edtAuthor.Enabled = true;
            edtTitle.Enabled = true;
            rabtMIUI7.Enabled = true;
            rabtMIUI8.Enabled = true;
        }

        /// <summary>
        /// Leaves the theme-input and blank buttons untouched, so only editing and packaging
        /// controls are locked.
        /// </summary>
        private void disableControls()
        {
            btnThemeCreate.Enabled = false;
            btnSignalInput.Enabled = false;
            btnStatusInput.Enabled = false;
            btnToggleInput.Enabled = false;
            btnBatteryInput.Enabled = false;

            btnPreview1.Enabled = false;
            btnPreview2.Enabled = false;

            edtAuthor.Enabled = false;
            edtTitle.Enabled = false;
            rabtMIUI7.Enabled = false;
            rabtMIUI8.Enabled = false;
        }

        /// <summary>
        /// Back closes the activity immediately and consumes the key. Every other key falls through
        /// to the default handling.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                Finish();
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        private void onSelectImageClick(object sender, EventArgs e)
        {
            Button button = (Button)sender;

            // This assigns the activity's Intent property rather than a local variable. The button
            // id passed as the request code selects which preview file OnActivityResult writes.
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图片"), button.Id);
        }
    }
}
