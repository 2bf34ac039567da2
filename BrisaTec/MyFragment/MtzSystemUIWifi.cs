/*
 * Follows the same flow as the signal fragment, but for the "wifi" entries of "Xiaomi/Signal.xml"
 * in the same drawable-xxhdpi folder. The grid shows each icon at 60 by 40, and its two check
 * boxes are hidden. Tapping an icon saves the tapped ImageView and its target PNG path, then opens
 * an image chooser. A picked image that resolves to an existing file is copied to the PNG and to
 * its "_darkmode" variant, and the cell then reloads from the copy.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Content;
using Android.Widget;

using BrisaTec.Library;
using System.IO;
using System.Collections.Generic;
using System;

namespace BrisaTec.MyFragment
{
	public class MtzSystemUIWifi : Fragment
	{
		protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
		protected string iconPath = string.Empty;
		protected string targetFile = string.Empty;

		protected CheckBox chkPhotoEdit;
		protected CheckBox chkPhotoSame;
		protected ImageView imageView;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (container == null)
			{
				return null;
			}
			View signalView = inflater.Inflate(Resource.Layout.StatusbarGridView, container, false);

			iconPath = rootPath + "/iMeihua/MtzSystemUI/com.android.systemui/res/drawable-xxhdpi";
			// The category string "wifi" selects a different subset of the same XML than the
			// signal fragment's "signal".
			List<myFileInfo> lstMyFileInfo = myFileInfo.getInfo(this.Activity, "Xiaomi/Signal.xml", iconPath, "wifi");


			GridView gView = signalView.FindViewById<GridView>(Resource.Id.gvImageList);
			gView.Adapter = new ImageItemAdapter(this.Activity, Resource.Layout.StatusbarGridViewItem, lstMyFileInfo, 60, 40);
			gView.ItemClick += OnGridView_ItemClicked;

			chkPhotoEdit = signalView.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
			chkPhotoEdit.Visibility = ViewStates.Gone;

			chkPhotoSame = signalView.FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
			chkPhotoSame.Visibility = ViewStates.Gone;

			return signalView;
		}

		private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
		{
			imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
			// ImageItemAdapter set this Tag from the entry's Tag, so a Tag of "w" gives iconPath +
			// "/w.png".
			targetFile = iconPath + "/" + imageView.Tag.ToString() + ".png";

			Intent intent = new Intent();
			intent.SetType("image/*");
			intent.SetAction(Intent.ActionGetContent);
			StartActivityForResult(Intent.CreateChooser(intent, "选择图标"), imageView.Id);
		}

		public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			if (imageView == null) return; //界面重建后没有点选的图标
			switch (resultCode)
			{
				case Result.Ok:
					// The user picked a image.
					break;

				case Result.Canceled:
					// The user did not pick a image.
					return;

				default:
					throw new System.ArgumentOutOfRangeException(nameof(resultCode));
			}

			var uri = data.Data;
			var filePath = ImagePathHelper.getPath(this.Activity, uri);
			if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
			{
				Toast.MakeText(this.Activity, "此图片异常，请选其它图片", ToastLength.Short).Show();
				return;
			}
			FileHelper.Copy_File(filePath, targetFile);
			// targetFile is overwritten here, so after this call it names the dark-mode file, such
			// as ".../w_darkmode.png", until the next tap resets it.
			targetFile = targetFile.Replace(".png", "_darkmode.png");
			FileHelper.Copy_File(filePath, targetFile);
			// Both copies come from the same source, so reloading the dark-mode copy shows the
			// picked image.
			reloadImage(targetFile);
		}

		//异步加载图片，图片多时，不会卡,重要
		async void reloadImage(string filePath)
		{
			var result = await ImageReadHelper.LoadBitmap(filePath, 60, 40);
			// Runs after the await on the view captured at tap time; the size matches the grid's
			// 60 by 40.
			imageView.SetImageBitmap(result);
		}
	}
}
