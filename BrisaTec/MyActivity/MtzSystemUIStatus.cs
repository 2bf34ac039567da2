/*
 * Shows a grid of status-bar icons listed by the "Xiaomi/Statusbar.xml" asset and lets the user
 * replace any of them with a picked image. OnCreate builds the item list against the
 * drawable-xxhdpi folder and binds it to the grid. A grid tap records the item's image view and a
 * target file derived from its Tag, then opens an image chooser. OnActivityResult copies the
 * chosen image to that target and refreshes the tapped item's bitmap.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.IO;
using Android.Content.PM;

using BrisaTec.Library;

namespace BrisaTec.MyActivity
{
	[Activity (Label = "小米状态栏图标",ScreenOrientation=ScreenOrientation.Portrait)]			
	public class MtzSystemUIStatus : Activity
	{
		protected CheckBox chkPhotoEdit;
		protected CheckBox chkPhotoSame;

		private string rootPath=Android.OS.Environment.ExternalStorageDirectory.Path;
		private string iconPath=string.Empty;
		protected ImageView imageView;
		private string targetFile=string.Empty;
		private int sourceWidth;
		private int sourceHeight;
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.StatusbarGridView);

			iconPath=rootPath+"/iMeihua/MtzSystemUI/com.android.systemui/res/drawable-xxhdpi";
			// The click handler treats each item image's Tag as a file name and appends .png to
			// it.
			List<myFileInfo> lstItems=myFileInfo.getInfo(this,"Xiaomi/Statusbar.xml",iconPath,"Statusbar");

			GridView gridView=FindViewById<GridView> (Resource.Id.gvImageList);
			gridView.Adapter = new ImageItemAdapter(this,Resource.Layout.StatusbarGridViewItem,lstItems,60,40);
			gridView.ItemClick += OnGridView_ItemClicked;

			chkPhotoEdit=FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
			// Both checkboxes are hidden here, so the user cannot change them on this screen,
			// though chkPhotoSame is still read in OnActivityResult.
			chkPhotoEdit.Visibility=ViewStates.Gone;
			chkPhotoSame=FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
			chkPhotoSame.Visibility=ViewStates.Gone;
		}

		private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
		{
			imageView=e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
			string fileName=imageView.Tag.ToString();
			// For a Tag of abc, the target becomes iconPath + "/abc.png".
			targetFile=iconPath+"/"+fileName+".png";
			this.Intent=new Intent();
			Intent.SetType("image/*");
			Intent.SetAction(Intent.ActionGetContent);
			StartActivityForResult( Intent.CreateChooser( Intent, "选择图标" ),imageView.Id);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (imageView == null) return; //界面重建后没有点选的图标
			switch (resultCode)
			{
			case Result.Ok:
				Android.Net.Uri selectedImage = data.Data;
				string srcPath=ImagePathHelper.getPath(this,selectedImage);
				if (string.IsNullOrEmpty(srcPath) || !File.Exists (srcPath)) {
					Toast.MakeText (this,"此图片异常，请选其它图片",ToastLength.Long).Show ();
					return;
				}
				FileHelper.Copy_File(srcPath,targetFile);
				// When checked, the file just written is also copied to the name with .png
				// replaced by _darkmode.png. targetFile keeps that dark-mode name, so the reload
				// below shows the dark-mode file.
				if (chkPhotoSame.Checked) {
					srcPath=targetFile;
					targetFile=targetFile.Replace(".png","_darkmode.png");
					FileHelper.Copy_File(srcPath,targetFile);
				}
				reloadImage (targetFile);
				return;
			case Result.Canceled:
				return;
			}
		}

		private async void reloadImage(string filePath)
		{
			Bitmap bm=await ImageReadHelper.LoadBitmap(filePath,60,40,string.Empty);
			imageView.SetImageBitmap(bm);
		}
	}
}
