/*
 * Lets the user build a theme package on external storage inside a working folder, hwtPath. The
 * working folder is filled either by unpacking a chosen .hwt file or by copying bundled assets,
 * edited through separate activities, and then packed back into a .hwt. InitControls switches the
 * screen between an import state and an editing state, depending on whether description.xml exists
 * in the working folder. Pickers report back through OnActivityResult, using the launching
 * button's Id as request code. Slow file work runs on a worker thread behind a ProgressDialog, and
 * toasts and dismissal are posted back with RunOnUiThread.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

using System.Threading;
using BrisaTec.FilePicker;
using BrisaTec.Library;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "华为状态栏", ScreenOrientation = ScreenOrientation.Portrait)]
    public class HwtSystemUI : Activity
	{

		private string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
		/// <summary>
		/// Set in OnCreate; every theme file this activity reads or writes is addressed relative to
		/// it, so it must be assigned before any handler runs.
		/// </summary>
		private string hwtPath = string.Empty;


		protected Button btnThemeInput;
		protected Button btnThemeBlank;
		protected Button btnThemeCreate;

		protected Button btnSignalInput;
		protected Button btnStatusInput;
		protected Button btnToggleInput;		
		protected Button btnBatteryInput;
		
		protected Button btnPreview1;

	    protected EditText edtTitle;
	    protected EditText edtAuthor;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView (Resource.Layout.HwtSystemUI);
			
			hwtPath = rootPath + "/iMeihua/HwtSystemUI";

			btnThemeInput = FindViewById<Button> (Resource.Id.btnThemeInput);
			// The import button has its own handler because it launches the file picker; the other
			// buttons share onOtherButtonClick, which dispatches on the sender's Id.
			btnThemeInput.Click += onSelectFileClick;
			
			btnThemeBlank = FindViewById<Button> (Resource.Id.btnThemeBlank);
			btnThemeBlank.Click += onOtherButtonClick;

			btnThemeCreate = FindViewById<Button> (Resource.Id.btnThemeCreate);
			btnThemeCreate.Click += onOtherButtonClick;

			btnSignalInput = FindViewById<Button> (Resource.Id.btnSignalInput);
			btnSignalInput.Click += onOtherButtonClick;

			// The resource Id is spelled btnStabusInput, and onOtherButtonClick must match that
			// same spelling for this button to open its editor.
			btnStatusInput = FindViewById<Button> (Resource.Id.btnStabusInput);
			btnStatusInput.Click += onOtherButtonClick;

			btnToggleInput = FindViewById<Button> (Resource.Id.btnToggleInput);
			btnToggleInput.Click += onOtherButtonClick;

			btnBatteryInput = FindViewById<Button> (Resource.Id.btnBatteryInput);
			btnBatteryInput.Click += onOtherButtonClick;
			
			btnPreview1 = FindViewById<Button> (Resource.Id.btnPicture1);
			btnPreview1.Click += onSelectImageClick;

		    edtTitle = FindViewById<EditText>(Resource.Id.edtTitle);
            edtAuthor = FindViewById<EditText>(Resource.Id.edtAuthor);
        }
		
		/// <summary>
		/// The request code is the Id of the button that started the pick. Ok continues, Canceled
		/// returns quietly, and any other result code throws ArgumentOutOfRangeException.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
	    {
	        bool resultSucceed = false;  
	        switch (resultCode)  
	        {  
	            case Android.App.Result.Ok:  
	                resultSucceed = true;  
	                break;  
	            case Android.App.Result.Canceled:  
	                break;  
	            default:  
	                throw new ArgumentOutOfRangeException("resultCode");  
	        }  
	        if (!resultSucceed)  
	        {  
	            return;
	        }

	        string sourceFile = string.Empty;
	        string targetFile = string.Empty;

			// The file picker hands back a plain path in the "selected_dir" extra, while the image
			// chooser returns a content Uri that ImagePathHelper.getPath turns into a file path.
			if (requestCode == Resource.Id.btnThemeInput) {
				sourceFile = data.GetStringExtra ("selected_dir");	
			} else {
		        Android.Net.Uri uri = data.Data;  
		        sourceFile = ImagePathHelper.getPath (this, uri);
	        }
			
	        // A null, empty or nonexistent path stops here with a toast, before any file in the
	        // working folder is touched.
	        if (String.IsNullOrEmpty(sourceFile) || !System.IO.File.Exists(sourceFile))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
	            return;
	        }
			
			switch (requestCode)  
	        {  
				case Resource.Id.btnThemeInput:
					Theme_Unzip(sourceFile);
					// Passing false skips the description.xml check, so editing is enabled at
					// once, while Theme_Unzip is still extracting on its worker thread.
					InitControls(false);
					break; 

				case Resource.Id.btnPicture1:
                    targetFile = hwtPath + "/preview/preview_systemui_0.png";
                    // Any .png preview is deleted first, so the folder keeps only the .jpg that is
                    // copied next under the same base name.
                    FileHelper.Delete_File(targetFile);
					targetFile = hwtPath + "/preview/preview_systemui_0.jpg";
                    Copy_File(sourceFile, targetFile, "预览图已导入");
					btnPreview1.Text = "√预览图";
					break; 
	        }
	    }
		
		/// <summary>
		/// Runs FileHelper.Copy_File on a new thread behind an indeterminate progress dialog. Once
		/// that call returns, it posts toastText and then the dialog dismissal to the UI thread.
		/// </summary>
		private void Copy_File(string sourceFile, string targetFile, string toastText)
		{
			ProgressDialog progressDialog = ProgressDialog.Show(this, "复制中", "正在导入文件，请稍候...", true);
			new System.Threading.Thread(new ThreadStart(delegate {
				FileHelper.Copy_File(sourceFile, targetFile);

				RunOnUiThread(() => {
					Toast.MakeText(this, toastText, ToastLength.Long).Show();
				});

				RunOnUiThread(() => progressDialog.Dismiss());
			})).Start();			
		}
		
		/// <summary>
		/// Seeds the working folder synchronously from assets: description.xml, two transparent
		/// .9.png backgrounds and a default preview. InitControls(true) then finds description.xml
		/// and enables editing.
		/// </summary>
		private void Theme_Blank()
		{			
			string targetFile = hwtPath + "/description.xml";
			FileHelper.Copy_AssetsFile(this, "Huawei/description.xml", targetFile);

			targetFile = hwtPath + "/com.android.systemui/res/drawable-xxhdpi/status_background.9.png";
			FileHelper.Copy_AssetsFile(this, "Transparent.png", targetFile);

			targetFile = hwtPath + "/com.android.systemui/res/drawable-xxhdpi/notification_panel_bg.9.png";
			FileHelper.Copy_AssetsFile(this, "Transparent.png", targetFile);

			targetFile = hwtPath + "/preview/preview_systemui_0.jpg";
			FileHelper.Copy_AssetsFile(this, "Preview.jpg", targetFile);
			
			InitControls(true);
		}
		
		/// <summary>
		/// Requires a non-empty trimmed title and author. On a worker thread it zips the
		/// com.android.systemui folder to icons.zip, replaces the folder with that zip under the
		/// folder's own name, writes title and author into description.xml, and packs the whole
		/// working folder into the save path. DotNetCompress signals success with the string "OK";
		/// any other string is shown as the error.
		/// </summary>
		private void Theme_Create()
		{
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

			// Captured by the worker-thread delegate and read again inside the RunOnUiThread
			// lambda, so it holds the outcome of the last compress step that ran.
			string result = string.Empty;
			string sourceFile = hwtPath + "/com.android.systemui";
			string targetFile = hwtPath + "/icons.zip";
			string targetPath = FileHelper.GetSavePath(this);

			// Locks the editing controls before packing starts; only InitControls enables them
			// again, for example from OnStart.
			disableControls();
			ProgressDialog progressDialog = ProgressDialog.Show(this, "生成中", "正在生成主题，请稍候...", true);
			new System.Threading.Thread(new ThreadStart(delegate {
				result = FileHelper.DotNetCompress(sourceFile, targetFile);

				if (result == "OK")
				{
					// If compression reports "OK" but no zip file exists, the dialog is dismissed
					// without a toast and the folder stays as it was.
					if (!System.IO.File.Exists(targetFile))
					{
						RunOnUiThread(() => progressDialog.Dismiss());
						return;
					}

					// After the move, com.android.systemui is a file rather than a folder, which
					// is the layout Theme_Unzip detects with File.Exists on that path.
					FileHelper.Directory_Delete(sourceFile);
					FileHelper.Move_File(targetFile, sourceFile);
					disableControls();
					
					ThemeInfo_Edit("title", title);
					ThemeInfo_Edit("title-cn", title);
					ThemeInfo_Edit("author", author);
					ThemeInfo_Edit("designer", author);

					// For example, title "Blue" with a save path P gives P/Blue.hwt.
					targetFile = targetPath + "/" + title + ".hwt";
					result = FileHelper.DotNetCompress(hwtPath, targetFile);
				}

				RunOnUiThread(() => {
					Toast.MakeText(this, result == "OK" ? "成功保存在" + targetPath : "错误：" + result, ToastLength.Long).Show();
				});

				RunOnUiThread(() => progressDialog.Dismiss());

			})).Start();			
		}
		
		/// <summary>
		/// Prefixes "//" to the node name, so "title" becomes "//title", and sets it through a new
		/// XmlHelper opened on description.xml for each call.
		/// </summary>
		private void ThemeInfo_Edit(string nodeName, string nodeValue)
		{
			string xmlFile = hwtPath + "/description.xml";
			nodeName = "//" + nodeName;
			
			XmlHelper xml = new XmlHelper(xmlFile);
			xml.SetNodeValue(nodeName, nodeValue);
		}

        /// <summary>
        /// Extracts the .hwt into the working folder. If that leaves a file (not a folder) named
        /// com.android.systemui, it is treated as a nested archive: renamed to .zip, extracted into
        /// a folder of the original name, and deleted once that succeeds.
        /// </summary>
        private void Theme_Unzip(string sourceFile)
        {
			ProgressDialog progressDialog = ProgressDialog.Show(this, "导入中", "正在导入主题，请稍候...", true);
			new System.Threading.Thread(new ThreadStart(delegate {
            string result = FileHelper.DeCompress(sourceFile, hwtPath);
            if (result == "OK")
            {
                string sourcePath = hwtPath + "/com.android.systemui";
                string targetPath = hwtPath + "/com.android.systemui/";
                if (System.IO.File.Exists(sourcePath))
                {
                    string targetFile = hwtPath + "/com.android.systemui.zip";
                    System.IO.File.Move(sourcePath, targetFile);
                    
                    // The inner result overwrites the outer "OK", so a failed nested extraction is
                    // what the toast reports.
                    result = FileHelper.DeCompress(targetFile, targetPath);
                    if (result == "OK")
                    {
                        System.IO.File.Delete(targetFile);
                    }
                }
            }
			
				RunOnUiThread(() => {
					Toast.MakeText(this, result == "OK" ? "主题导入完毕" : "错误：" + result, ToastLength.Long).Show();
				});
				
				RunOnUiThread(() => progressDialog.Dismiss());
			})).Start();
        }
		
        private void onSelectFileClick(object sender, EventArgs e)
        {
            string filetype = ".hwt";

            var filterIntent = new Android.Content.Intent(this, typeof(FilePickerActivity));
            filterIntent.PutExtra("file_types", filetype);
            // Only .hwt files are offered, and browsing starts at the filesystem root; the button
            // Id becomes the request code.
            filterIntent.PutExtra("initial_directory", "/");

            Button s = (Button)sender; 
			StartActivityForResult(filterIntent, s.Id);
        }

        private void onOtherButtonClick(object sender, EventArgs e)
        {
            switch (((Button)sender).Id)
            {
				case Resource.Id.btnSignalInput:
					StartActivity(typeof(HwtSystemUISignal));
					break;
				
				case Resource.Id.btnStabusInput:
					StartActivity(typeof(HwtSystemUIStatus));
					break;
				
				case Resource.Id.btnToggleInput:
					StartActivity(typeof(HwtSystemUIToggle));
					break;

				case Resource.Id.btnBatteryInput:
					StartActivity(typeof(HwtSystemUIBattery));
					break;
					
				case Resource.Id.btnThemeBlank:
					Theme_Blank();
					break;
					
				case Resource.Id.btnThemeCreate:
					Theme_Create();
					break;
            }
        }


        /// <summary>
        /// Runs each time the activity comes to the foreground, including returns from the editor
        /// activities, so the enabled state is re-checked against the files on disk.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

			InitControls(true);
        }

		/// <summary>
		/// With check set, a missing description.xml returns without changing any control.
		/// Otherwise the import and blank buttons are disabled and every editing control is
		/// enabled.
		/// </summary>
		private void InitControls(bool check)
		{
		    if (check && !System.IO.File.Exists(hwtPath + "/description.xml"))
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
			edtAuthor.Enabled = true;
			edtTitle.Enabled = true;
		}
		
		/// <summary>
		/// Leaves the import and blank buttons untouched, so after packing starts no theme action
		/// is available until InitControls runs again.
		/// </summary>
		private void disableControls()
		{
			btnThemeCreate.Enabled = false;
			btnSignalInput.Enabled = false;
			btnStatusInput.Enabled = false;
			btnToggleInput.Enabled = false;
			btnBatteryInput.Enabled = false;
			btnPreview1.Enabled = false;
			edtAuthor.Enabled = false;
			edtTitle.Enabled = false;
		}

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back closes this activity and consumes the key, so the base handler never sees it.
            if (Keycode.Back == keyCode)
            {
                Finish();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        private void onSelectImageClick(object sender, EventArgs e)
        {
            Button b = (Button) sender;
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            // Offers a chooser for any image type; the button Id returned as request code is
            // matched to btnPicture1 in OnActivityResult.
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图片"), b.Id);
		    
        }

    }

}
