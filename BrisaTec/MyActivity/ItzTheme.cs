/*
 * Imports a packed theme archive into a fixed working folder on external storage, lets the user
 * replace its wallpaper and lock-screen images, and exports the folder as a timestamped copy. It
 * also opens separate screens for app icons, system icons, signal, status, toggle and battery
 * resources. Picker results return through OnActivityResult, and the request code is the id of the
 * button that started the picker, so that id also selects the action to take. Extraction and
 * export run on background tasks, and their dialogs, toasts and button states are posted back to
 * the UI thread. Button state depends on whether theme.xml exists in the working folder, and this
 * is checked on every OnStart.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Content;
using System.IO;
using System.Threading.Tasks;

using BrisaTec.Library;
using BrisaTec.FilePicker;

namespace BrisaTec.MyActivity
{
	[Activity(Label = "VIVO 2.x主题",ScreenOrientation = ScreenOrientation.Portrait)]
	public class ItzTheme : Activity
	{
		/// <summary>
		/// Read once when the activity instance is constructed, before OnCreate runs.
		/// </summary>
		protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;

		/// <summary>
		/// Filled in by OnCreate. Every import, image copy and export in this class reads or writes
		/// under this folder.
		/// </summary>
		protected string itzPath = string.Empty;

		protected Button btnThemeInput;
		protected Button btnUserAppIcon;
		protected Button btnSystemIcon;
		protected Button btnWallpaper;
		protected Button btnLockscreen;
		protected Button btnThemeCreate;
		protected Button btnWiFiSignal;
		protected Button btnStatusInput;
		protected Button btnToggleInput;
        protected Button btnBatteryInput;
		protected Button btnHelp;

		protected EditText edtTitle;
		protected EditText edtAuthor;
		protected TextView tvTitle;
		protected TextView tvAuthor;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ItzTheme);
            itzPath = rootPath + "/iMeihua/ItzTheme";
            btnThemeInput = FindViewById<Button>(Resource.Id.btnThemeInput);
            btnThemeInput.Click += onSelectFileClick;
            btnUserAppIcon = FindViewById<Button>(Resource.Id.btnUserAppIcon);
            btnUserAppIcon.Click += onOtherButtonClick;
            btnSystemIcon = FindViewById<Button>(Resource.Id.btnSystemIcon);
            btnSystemIcon.Click += onOtherButtonClick;
            // The wallpaper and lock-screen buttons share one handler. OnActivityResult tells them
            // apart by the button id passed as the request code.
            btnWallpaper = FindViewById<Button>(Resource.Id.btnPicture1);
            btnWallpaper.Click += onSelectImageClick;
            btnLockscreen = FindViewById<Button>(Resource.Id.btnPicture2);
            btnLockscreen.Click += onSelectImageClick;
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

            edtTitle = FindViewById<EditText>(Resource.Id.edtTitle);
			edtAuthor = FindViewById<EditText>(Resource.Id.edtAuthor);

			tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
			tvAuthor = FindViewById<TextView>(Resource.Id.tvAuthor);

			// The title and author fields are hidden on this screen because the export names its
			// output from the clock, not from user input.
			edtTitle.Visibility = Android.Views.ViewStates.Gone;
			edtAuthor.Visibility = Android.Views.ViewStates.Gone;

			tvTitle.Visibility = Android.Views.ViewStates.Gone;
			tvAuthor.Visibility = Android.Views.ViewStates.Gone;

		}

		/// <summary>
		/// Disables every action button, then copies the whole working folder, unpacked, into the
		/// save location under the name "主题_" plus a timestamp. When the copy finishes, the buttons
		/// are re-enabled with the theme.xml check skipped.
		/// </summary>
		private void onCreateClick(object sender, EventArgs e)
		{
            disableControls();

            // The "MddHHmm" format gives the month without a leading zero, followed by a two-digit
            // day, a two-digit 24-hour hour and a two-digit minute. Two exports within the same
            // minute produce the same folder name.
            string themeTitle = DateTime.Now.ToString("MddHHmm");

            string targetPath = FileHelper.GetSavePath(this);
            string targetFile = targetPath + "/主题_" + themeTitle;

            //开启一个进度条
            ProgressDialog progressDialog = ProgressDialog.Show(this, "生成中", "正在导出主题，请稍候...", true);

            // The copy runs off the UI thread so the indeterminate dialog stays responsive. The
            // dialog, the toast and the buttons may only be touched from inside RunOnUiThread.
            Task.Run(() =>
            {
                FileHelper.Copy_Folder(itzPath, targetFile);

                // The dialog is dismissed before the toast is queued. Passing false re-enables the
                // buttons without checking for theme.xml.
                RunOnUiThread(() => { progressDialog.Dismiss(); enableControls(false); });
                //关闭进度条
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "成功保存在" + targetPath, ToastLength.Long).Show();
                });

            });
        }

        /// <summary>
        /// The request code is the id of the button that launched the picker. The folder picker is
        /// used for the theme archive, and the system image chooser for the two pictures.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            string sourceFile = string.Empty;
            string targetFile = string.Empty;

            // Any result other than Ok or Canceled throws. Canceled returns quietly and leaves
            // everything unchanged.
            if (resultCode != Result.Ok && resultCode != Result.Canceled)
                throw new ArgumentOutOfRangeException("resultCode");
            if (resultCode != Result.Ok)
                return;

            // The file picker returns its path in the "selected_dir" extra. Image results arrive
            // as a content URI, which ImagePathHelper turns into a filesystem path.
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

            // A null or empty path, or a path with no file behind it, stops here after a toast,
            // and no file in the working folder is touched.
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

                // The .png variants are deleted first so that only the .jpg copies written below
                // remain. Without this step, the old png and the new jpg would both sit in the
                // folder. The same source image becomes both the preview and the wallpaper.
                case Resource.Id.btnPicture1:
                    targetFile = itzPath + "/preview/preview_launcher.png";
                    FileHelper.Delete_File(targetFile);

                    targetFile = itzPath + "/wallpaper/default_wallpaper.png";
                    FileHelper.Delete_File(targetFile);

                    targetFile = itzPath + "/preview/preview_launcher.jpg";
                    Copy_File(sourceFile, targetFile, "桌面预览已导入");

                    targetFile = itzPath + "/wallpaper/default_wallpaper.jpg";
                    Copy_File(sourceFile, targetFile, "桌面壁纸已导入");

                    btnWallpaper.Text = "√桌面壁纸";
                    break;

                // Follows the same delete-png-then-copy-jpg sequence as the wallpaper case, using
                // the lock-screen file names.
                case Resource.Id.btnPicture2:

                    targetFile = itzPath + "/preview/preview_lockscreen.png";
                    FileHelper.Delete_File(targetFile);

                    targetFile = itzPath + "/wallpaper/default_lock_wallpaper.png";
                    FileHelper.Delete_File(targetFile);

                    targetFile = itzPath + "/preview/preview_lockscreen.jpg";
                    Copy_File(sourceFile, targetFile, "锁屏预览已导入");

                    targetFile = itzPath + "/wallpaper/default_lock_wallpaper.jpg";
                    Copy_File(sourceFile, targetFile, "锁屏壁纸已导入");

                    btnLockscreen.Text = "√锁屏壁纸";
                    break;
            }
        }

        /// <summary>
        /// Clears the working folder, extracts the archive into it, and then extracts the nested
        /// com.android.systemui entry in place. If an icons folder turns up, the result is replaced
        /// with a message, which the check below treats as an error. If the first extraction fails,
        /// its error text is carried through instead. A null, empty or "OK" result counts as
        /// success.
        /// </summary>
        private void Theme_Unzip(string sourceFile)
        {
            //开启一个进度条
            ProgressDialog progressDialog = ProgressDialog.Show(this, "导入中", "正在解压主题，请稍候...", true);

            Task.Run(() =>
            {
                //清除上次导入出错留下的文件
                FileHelper.Directory_Delete(itzPath);
                string strResult = FileHelper.DeCompress(sourceFile, itzPath);
                if (strResult == "OK")
                {
                    string sourceThemeFile = itzPath + "/com.android.systemui";

                    strResult = FileHelper.DeCompress(sourceThemeFile);

                    sourceThemeFile = itzPath + "/icons";
                    if (System.IO.Directory.Exists(sourceThemeFile) == true)
                    {
                        strResult = "这是3.x主题。";
                    }
                }

                RunOnUiThread(() => { progressDialog.Dismiss(); });
                //关闭进度条

                //判断
                if (string.IsNullOrEmpty(strResult) || strResult == "OK")
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "主题导入完毕", ToastLength.Long).Show();
                    });
                    RunOnUiThread(() => { enableControls(false); });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "导入出错：" + strResult, ToastLength.Long).Show();
                    });
                    // On failure, every action is disabled except theme input, so the user can
                    // pick another archive. The partly extracted folder is wiped at the start of
                    // the next import.
                    RunOnUiThread(() => { disableControls(); btnThemeInput.Enabled = true; });
                }
            });
        }

        /// <summary>
        /// Runs synchronously on the calling (UI) thread. FileHelper.Copy_File returns "OK" on
        /// success, and any other string is shown to the user as the error.
        /// </summary>
        private void Copy_File(string sourceFile, string targetFile, string toastText)
		{
			string resultStr = FileHelper.Copy_File(sourceFile, targetFile);
			if (resultStr == "OK")
			{
				Toast.MakeText(this, toastText, ToastLength.Short).Show();
			}
			else
			{
				Toast.MakeText(this, "出错：" + resultStr, ToastLength.Long).Show();
			}
		}

		/// <summary>
		/// Opens the in-app file picker filtered to .itz files, starting at the filesystem root.
		/// The button id is passed as the request code that OnActivityResult switches on.
		/// </summary>
		private void onSelectFileClick(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			Intent intent = new Intent(this, typeof(FilePickerActivity));
			//需要筛选文件传的参数
			intent.PutExtra("file_types", ".itz");
			intent.PutExtra("initial_directory", "/");
			StartActivityForResult(intent, button.Id);
		}

		private void onSelectImageClick(object sender, EventArgs e)
		{
			Button button = (Button)sender;

			// This assigns the activity's own Intent property, not a local variable. The chooser
			// wraps that intent, and the button id as request code routes the result to the
			// wallpaper or lock-screen branch.
			Intent = new Intent();
			Intent.SetType("image/*");
			Intent.SetAction(Intent.ActionGetContent);
			StartActivityForResult(Intent.CreateChooser(Intent, "选择图片"), button.Id);
		}

		/// <summary>
		/// Routes by button id. Each resource button opens its own activity, and the help button
		/// opens a web page through Utility.OpenUrl.
		/// </summary>
		private void onOtherButtonClick(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			switch (button.Id)
			{
				case Resource.Id.btnUserAppIcon:
					StartActivity(typeof(ItzIconApp));
					break;
				case Resource.Id.btnSystemIcon:
					StartActivity(typeof(ItzIconSys));
					break;
				case Resource.Id.btnWiFiSignal:
					StartActivity(typeof(ItzSignal));
					break;
                case Resource.Id.btnBatteryInput:
                    StartActivity(typeof(ItzBattery));
                    break;
                case Resource.Id.btnToggleInput:
                    StartActivity(typeof(ItzToggle));
                    break;
                case Resource.Id.btnStabusInput:
                    StartActivity(typeof(ItzStatus));
                    break;
				case Resource.Id.btnHelp:
                    BrisaTec.Library.Utility.OpenUrl(this, @"http://www.themehelp.example/android/tutorial/1778.aspx");
                    break;
			}
		}

		/// <summary>
		/// The help button and the hidden text fields are not touched, so help stays usable during
		/// an export.
		/// </summary>
		private void disableControls()
		{
			btnThemeInput.Enabled = false;
			btnUserAppIcon.Enabled = false;
			btnSystemIcon.Enabled = false;
			btnWallpaper.Enabled = false;
			btnLockscreen.Enabled = false;
			btnWiFiSignal.Enabled = false;
			btnToggleInput.Enabled = false;
			btnBatteryInput.Enabled = false;
			btnStatusInput.Enabled = false;
            btnThemeCreate.Enabled = false;
		}

		/// <summary>
		/// When check is true, nothing changes unless theme.xml exists in the working folder, so on
		/// first launch the buttons keep their layout state. Once a theme is loaded, the input
		/// button is disabled and every editing and export button is enabled.
		/// </summary>
		private void enableControls(bool check)
		{
            //检测登地主题的合法性
            if (check && (System.IO.File.Exists(itzPath + "/theme.xml") == false))
            {
                return;
            }

            btnThemeInput.Enabled = false;
            btnUserAppIcon.Enabled = true;
			btnSystemIcon.Enabled = true;
            btnThemeCreate.Enabled = true;
            btnLockscreen.Enabled = true;
			btnWallpaper.Enabled = true;
            btnWiFiSignal.Enabled = true;
            btnToggleInput.Enabled = true;
            btnBatteryInput.Enabled = true;
            btnStatusInput.Enabled = true;
            btnThemeCreate.Enabled = true;
        }

        /// <summary>
        /// Runs on first start and again each time this activity returns to the front from a picker
        /// or a sub-screen, so button state follows whatever is on disk.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            enableControls(true);
        }
    }
}
