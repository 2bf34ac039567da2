/*
 * Lets the user replace four battery status-bar icon files on external storage by picking images.
 * On each start, image_Load shows the four PNGs in the image views and stores each file's path in
 * that view's Tag. A click remembers the tapped view in imageClick and opens an image chooser.
 * OnActivityResult then copies the chosen file over the path in that view's Tag and reloads its
 * thumbnail, so a Tag must already be set when a result arrives.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using System.IO;

using BrisaTec.Library;
using Android.Content.PM;

namespace BrisaTec.MyActivity
{
	[Activity (Label = "MtzSystemUIBattery",ScreenOrientation=ScreenOrientation.Portrait)]			
	public class MtzSystemUIBattery : Activity
	{
		protected ImageView imgMtzBattery0;
		protected ImageView imgMtzBattery1;
		protected ImageView imgMtzBattery2;
		protected ImageView imgMtzBattery3;
		/// <summary>
		/// Holds the view tapped last; it links a chooser request to its result, and is null after
		/// the activity is recreated.
		/// </summary>
		protected ImageView imageClick;

		private string iconPath=string.Empty;
		private string rootPath=Android.OS.Environment.ExternalStorageDirectory.Path;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView (Resource.Layout.MtzSystemUIBattery);

			imgMtzBattery0=FindViewById<ImageView>(Resource.Id.imgMtzBattery0);
			imgMtzBattery0.Click+=onSelectImageClick;

			imgMtzBattery1=FindViewById<ImageView>(Resource.Id.imgMtzBattery1);
			imgMtzBattery1.Click+=onSelectImageClick;
			imgMtzBattery2=FindViewById<ImageView>(Resource.Id.imgMtzBattery2);
			imgMtzBattery2.Click+=onSelectImageClick;
			imgMtzBattery3=FindViewById<ImageView>(Resource.Id.imgMtzBattery3);
			imgMtzBattery3.Click+=onSelectImageClick;

			// iconPath is set here in OnCreate, so it is ready before OnStart calls image_Load.
			iconPath=rootPath+"/iMeihua/MtzSystemUI/com.android.systemui/res/raw-xxhdpi";
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (imageClick == null) return; //界面重建后没有点选的图标
			switch (resultCode)
			{
			case Result.Ok:
				Android.Net.Uri selectedImage = data.Data;
				string srcPath=ImagePathHelper.getPath(this,selectedImage);
				if (string.IsNullOrEmpty(srcPath) || !File.Exists (srcPath)) {
					Toast.MakeText (this,"此图片异常，请选其它图片",ToastLength.Long).Show ();
					return;
				}
				// The target comes from the Tag that image_Load set, so the picked image
				// overwrites the same file the view was showing.
				string targetPath=imageClick.Tag.ToString ();
				FileHelper.Copy_File(srcPath,targetPath);
				Toast.MakeText(this, "图片已导入", ToastLength.Short).Show();
				reloadImage (targetPath);
				return;
			case Result.Canceled:
				return;
			}
		}

		private async void reloadImage(string filePath)
		{
			Bitmap bm=await ImageReadHelper.LoadBitmap(filePath,80,80,"CROP");
			imageClick.SetImageBitmap(bm);
		}



		private void onSelectImageClick(object sender, EventArgs e)
		{
			imageClick=(ImageView)sender;
			this.Intent=new Intent();
			Intent.SetType("image/*");
			Intent.SetAction(Intent.ActionGetContent);
			// The tapped view's Id is sent as the request code, but OnActivityResult finds the
			// view through imageClick instead.
			StartActivityForResult( Intent.CreateChooser( Intent, "选择图标" ),imageClick.Id);
		}


		/// <summary>
		/// Declared async void, so OnStart does not wait for it. Each view's Tag is set only after
		/// its bitmap has finished loading.
		/// </summary>
		private async void image_Load()
		{
			string filePath=iconPath+"/stat_sys_battery.png";
			Bitmap bm=await ImageReadHelper.LoadBitmap(filePath,80,80,"CROP");
			imgMtzBattery0.SetImageBitmap(bm);
			imgMtzBattery0.Tag=filePath;

			filePath=iconPath+"/stat_sys_battery_darkmode.png";
			bm=await ImageReadHelper.LoadBitmap(filePath,80,80,"CROP");
			imgMtzBattery1.SetImageBitmap(bm);
			imgMtzBattery1.Tag=filePath;

			filePath=iconPath+"/stat_sys_battery_charge.png";
			bm=await ImageReadHelper.LoadBitmap(filePath,80,80,"CROP");
			imgMtzBattery2.SetImageBitmap(bm);
			imgMtzBattery2.Tag=filePath;

			filePath=iconPath+"/stat_sys_battery_charge_darkmode.png";
			bm=await ImageReadHelper.LoadBitmap(filePath,80,80,"CROP");
			imgMtzBattery3.SetImageBitmap(bm);
			imgMtzBattery3.Tag=filePath;
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			image_Load ();
		}
	}
}
