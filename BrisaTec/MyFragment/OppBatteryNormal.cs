/*
 * Shows a grid of normal battery icons from the OPPO list and lets the user replace one with a
 * gallery picture. OnCreateView builds the grid once and relabels chkPhotoSame as the option to
 * reuse the icon for charging. A cell click stores that cell's ImageView and target path and opens
 * a chooser. OnActivityResult copies the picked file to the target and, when the checkbox is
 * ticked, to a "battery_fast" twin, then redraws the cell from the last path written.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BrisaTec.Library;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;

namespace BrisaTec.MyFragment
{
	/// <summary>
	/// OPPO手机电池界面（标准界面）
	/// </summary>
	public class OppBatteryNormal : Android.App.Fragment
	{
		protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;

		protected string iconPath = string.Empty;
		protected string targetFile = string.Empty;

		protected CheckBox chkPhotoEdit;
		protected CheckBox chkPhotoSame;

		/// <summary>
		/// Null until a cell is clicked; OnActivityResult tests it before doing anything.
		/// </summary>
		protected ImageView imageView;

		#region 方法重载
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (container == null)
			{
				// Without a container no view is built, and chkPhotoSame stays null.
				return null;
			}

			//加载界面
			View batteryLayout = inflater.Inflate(Resource.Layout.StatusbarGridView, container, false);

			//初始化GridView
			iconPath = rootPath + "/iMeihua/OppTheme/com.android.systemui/res/drawable-xxhdpi";
			// iconPath is set just above because getInfo reads from it.
			List<myFileInfo> itemList = myFileInfo.getInfo(Activity,"OPPO/Battery.xml",iconPath,"normal");
			GridView gvIcon = batteryLayout.FindViewById<GridView>(Resource.Id.gvImageList);
			gvIcon.Adapter = new ImageItemAdapter(Activity, Resource.Layout.StatusbarGridViewItem, itemList, 60, 40);

			//隐藏不可用的内容
			chkPhotoEdit = batteryLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
			chkPhotoEdit.Visibility = ViewStates.Gone;
			chkPhotoSame = batteryLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
			// The checkbox stays visible here, and OnActivityResult reads its Checked state.
			chkPhotoSame.Text = "充电状态也用此图标";

			//注册事件
			gvIcon.ItemClick += OnGridView_ItemClicked;

			return batteryLayout;
		}

		/// <summary>
		/// 选择图标
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
		{
			imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
			//画廊选择图片
			string imgFilename = imageView.Tag.ToString ();
			// The Tag supplies the base file name, and ".png" is appended.
			targetFile = iconPath + "/" + imgFilename + ".png";

			var imageIntent = new Intent();
			imageIntent.SetType ("image/*");
			imageIntent.SetAction (Intent.ActionGetContent);
			// The ImageView id is the request code; OnActivityResult ignores it and uses
			// targetFile and imageView.
			StartActivityForResult (Intent.CreateChooser(imageIntent, "选择图标"), imageView.Id);
		}

		/// <summary>
		/// 选取图片的回调方法
		/// </summary>
		/// <param name="requestCode">Request code.</param>
		/// <param name="resultCode">Result code.</param>
		/// <param name="data">Data.</param>
		public override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
		{
			// Runs before the result code is checked, so with no clicked cell every result is
			// dropped.
			if (imageView == null) return; //界面重建后没有点选的图标
			switch (resultCode)
			{
			case Result.Ok:
				{
					break;
				}
			case Result.Canceled:
				{
					return;
					//无操作
				}
			default:
				{
					// Result codes other than Ok and Canceled throw.
					throw new ArgumentOutOfRangeException("resultCode");
				}
			}

			Android.Net.Uri uri = data.Data;
			string filePath = ImagePathHelper.getPath(Activity, uri);
			// An unusable path shows a toast and copies nothing.
			if (string.IsNullOrEmpty (filePath) || !File.Exists (filePath)) {
				Toast.MakeText (Activity, "此图片异常，请选其它图片", ToastLength.Short).Show ();
				return;
			}

			FileHelper.Copy_File(filePath,targetFile);

			if (chkPhotoSame.Checked) {
				// Every "battery" in the full path is rewritten. Example: ".../battery_3.png"
				// becomes ".../battery_fast_3.png". targetFile keeps the new path.
				targetFile = targetFile.Replace ("battery", "battery_fast");
				FileHelper.Copy_File(filePath,targetFile);
			}

			// Draws the "fast" copy when ticked, otherwise the plain target.
			reloadImage (targetFile);
		}
		#endregion

		#region 自定义方法
		/// <summary>
		/// Loads at 60 by 40, matching the adapter, and finishes after OnActivityResult has
		/// returned.
		/// </summary>
		private async void reloadImage(string filePath)
		{
			Bitmap bitmap = await ImageReadHelper.LoadBitmap (filePath, 60, 40);
			imageView.SetImageBitmap (bitmap);
		}
		#endregion
	}
}
