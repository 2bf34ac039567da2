/*
 * Builds a .txj font package in a working folder on external storage. Each activity instance picks
 * a random fontID. On start, it wipes the working folder and seeds it with an XML config and two
 * default preview images, all named after that ID. The user then imports a font file and optional
 * large and small previews, which background threads copy in under fontID-based names. On create,
 * the name, author, ID and font file name are written into the XML, and the whole folder is
 * compressed into a .txj file in the save path.
 */
using System;
using System.IO;
using System.Threading;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Views;
using Android.Content.PM;

using BrisaTec.Library;
using BrisaTec.FilePicker;
namespace BrisaTec.MyActivity
{
	[Activity (Label = "制作VIVO TXJ字体",ScreenOrientation=ScreenOrientation.Portrait)]			
	public class TxjFont : Activity
	{
		protected Button btnThemeInput;
		protected Button btnPreviewSmall;
		protected Button btnPreviewLarge;
		protected EditText edtTitle;
		protected EditText edtAuthor;
		protected Button btnThemeCreate;

		private string rootPath=Android.OS.Environment.ExternalStorageDirectory.Path;
		private string txjPath=string.Empty;
		private string fontID=string.Empty;
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView (Resource.Layout.TxjFont);
			txjPath=rootPath+"/iMeihua/TxjFont";
			// A value from 100 to 9998 that names the config, font and preview files, so it must
			// stay fixed for the life of the activity.
			fontID=new Random().Next(100,9999).ToString();

			btnThemeInput=FindViewById<Button>(Resource.Id.btnThemeInput);
			btnPreviewSmall=FindViewById<Button>(Resource.Id.btnPicture2);
			btnPreviewLarge=FindViewById<Button>(Resource.Id.btnPicture1);

			edtTitle=FindViewById<EditText> (Resource.Id.edtTitle);
			edtAuthor=FindViewById<EditText> (Resource.Id.edtAuthor);

			btnThemeCreate=FindViewById<Button> (Resource.Id.btnThemeCreate);

			btnThemeInput.Click+=onSelectFileClick;
			btnPreviewLarge.Click+=onSelectImageClick;
			btnPreviewSmall.Click+=onSelectImageClick;
			btnThemeCreate.Click+=onCreateClick;
		}

		private void onCreateClick(object sender,EventArgs e)
		{
			string fontName=edtTitle.Text.Trim();
			if (fontName.Length<1) {
				Toast.MakeText(this,"请填写字体名称",ToastLength.Long).Show();
				return;
			}
			string fontAuthor=edtAuthor.Text.Trim();
			if (fontAuthor.Length<1) {
				Toast.MakeText(this,"请填写字体作者",ToastLength.Long).Show();
				return;
			}
			// Controls are disabled before the package is built and are not re-enabled here once
			// it finishes.
			disableControls ();
			ThemeInfo_Edit("id",fontID);
			ThemeInfo_Edit("name", fontName);
			ThemeInfo_Edit("author", fontAuthor);
			ThemeInfo_Edit("file", fontID+".ttf");

			string targetPath=FileHelper.GetSavePath(this);
			string targetFile=targetPath+"/"+fontName+".txj";

			ProgressDialog progressDialog= Android.App.ProgressDialog.Show (this,"生成中","正在生成字体，请稍候...",true);
			new Thread(delegate() {
				// Runs on a worker thread and touches the UI only through RunOnUiThread. Any
				// result other than "OK" is shown as the error text.
				string result = FileHelper.DotNetCompress(txjPath,targetFile);
				this.RunOnUiThread(() => {
					Toast.MakeText(this,result == "OK" ? "成功，保存在"+targetPath : "错误："+result,ToastLength.Long).Show();
				});
				this.RunOnUiThread(() => {
					progressDialog.Dismiss();
				});
			}).Start();	

		}

		/// <summary>
		/// Each call opens the config file and sets one node. For example, "id" becomes the path
		/// "//bbkfont//id", so the four calls in onCreateClick all edit the same fontID.xml.
		/// </summary>
		private void ThemeInfo_Edit(string nodeName, string nodeValue)
		{
			string configFile=txjPath+"/"+ fontID+".xml";
			nodeName = "//bbkfont//" + nodeName;
			var xml = new XmlHelper(configFile);
			xml.SetNodeValue(nodeName,nodeValue);
		}
			
		/// <summary>
		/// The copy runs off the UI thread behind a progress dialog. The toast text appears once
		/// copying returns, whatever its outcome.
		/// </summary>
		private void Copy_File(string sourceFile,string targetFile,string toastText)
		{
			ProgressDialog progressDialog= Android.App.ProgressDialog.Show (this,"导入中","正在导入字体，请稍候...",true);
			new Thread(delegate() {
				FileHelper.Copy_File(sourceFile,targetFile);
				this.RunOnUiThread(() => {
					Toast.MakeText(this,toastText,ToastLength.Long).Show();
				});
				this.RunOnUiThread(() => {
					progressDialog.Dismiss();
				});
			}).Start();	
		}

		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			switch (resultCode) {
			case Result.Ok:
				string srcPath=string.Empty;
				string targetPath=string.Empty;
				// The request code is the tapped button's Id and tells the two sources apart. The
				// font picker returns a path in "selected_dir", while the image chooser returns a
				// content Uri that ImagePathHelper turns into a path.
				if (requestCode==Resource.Id.btnThemeInput) {
					srcPath = data.GetStringExtra ("selected_dir");
				} else {
					Android.Net.Uri selectedImage = data.Data;
					srcPath=ImagePathHelper.getPath(this,selectedImage);
				}
				if (string.IsNullOrEmpty(srcPath) || !File.Exists (srcPath)) {
					Toast.MakeText (this,"此图片异常，请选其它图片",ToastLength.Long).Show ();
					return;
				}
				switch(requestCode){
				case Resource.Id.btnThemeInput:
					targetPath = txjPath+"/"+ fontID+".ttf";
					Copy_File(srcPath,targetPath,"字体已导入");
					// The title defaults to the font file's name without its extension. Importing
					// the font is what enables creation, the preview buttons and the text fields.
					edtTitle.Text=Path.GetFileNameWithoutExtension(srcPath);
					btnThemeCreate.Enabled=true;
					btnPreviewLarge.Enabled=true;
					btnPreviewSmall.Enabled=true;

					edtTitle.Enabled=true;
					edtAuthor.Enabled=true;
					break;
				case Resource.Id.btnPicture2:
					targetPath =txjPath+"/"+ fontID+"_thumb.jpg";
					Copy_File(srcPath,targetPath,"预览小图已导入");
					btnPreviewSmall.Text="√预览小图";
					break;
				case Resource.Id.btnPicture1:
					targetPath = txjPath+"/"+ fontID+"_preview.jpg";
					Copy_File(srcPath,targetPath,"预览大图已导入");
					btnPreviewLarge.Text="√预览大图";
					break;
				}
				return;
			case Result.Canceled:
				return;
			}
		}


		protected override void OnStart()
		{
			base.OnStart();
			// Setup runs only while this ID's config is missing, so later starts of the same
			// instance keep the imported files. Deleting txjPath first clears files left by other
			// IDs, since the whole folder is compressed later.
			if (!File.Exists (txjPath+"/"+ fontID+".xml")) {
				try{
					FileHelper.Directory_Delete(txjPath);
					var configFile=txjPath+"/"+ fontID+".xml";
					FileHelper.Copy_AssetsFile(this,"VIVO/Font/txj.xml",configFile);

					configFile=txjPath+"/"+ fontID+"_preview.jpg";
					FileHelper.Copy_AssetsFile(this,"Preview.jpg",configFile);

					configFile=txjPath+"/"+ fontID+"_thumb.jpg";
					FileHelper.Copy_AssetsFile(this,"VIVO/Font/txj_thumb.jpg",configFile);
					btnThemeInput.Enabled=true;
				}
				catch (Exception e) {
					// On failure the font input stays disabled, and onSelectFileClick also checks
					// for the config before it opens the picker.
					btnThemeInput.Enabled=false;
					Toast.MakeText(this,e.Message,ToastLength.Long).Show ();
				}
			}
		}

		private void onSelectFileClick(object sender,EventArgs e)
		{
			var configFile=txjPath+"/"+ fontID+".xml";
			if (!File.Exists(configFile)) {
				disableControls ();
				Toast.MakeText(this,"未能正常初始化，退出本软件再重新运行。",ToastLength.Long).Show ();
				return;
			}
			Button btn=(Button)sender;
			// The button's Tag supplies the file extension filter passed to the picker.
			string fileExt=(string)btn.Tag;
			Intent intent=new Intent(this,typeof(FilePickerActivity));
			intent.PutExtra("file_types",fileExt);
			intent.PutExtra("initial_directory","/");

			StartActivityForResult(intent,btn.Id);
		}

		private void onSelectImageClick(object sender, EventArgs e)
		{
			Button btn=(Button)sender;
			this.Intent=new Intent();
			Intent.SetType("image/*");
			Intent.SetAction(Intent.ActionGetContent);
			StartActivityForResult( Intent.CreateChooser( Intent, "选择图片" ),btn.Id);
		}

		private void disableControls ()
		{
			btnThemeInput.Enabled=false;
			btnThemeCreate.Enabled=false;
			btnPreviewLarge.Enabled=false;
			btnPreviewSmall.Enabled=false;

			edtTitle.Enabled=false;
			edtAuthor.Enabled=false;
		}
	}
}
