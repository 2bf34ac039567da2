/*
 * Shows the control-centre toggle icons in their on state and lets the user replace one with a
 * gallery picture. Paths come from the Arguments bundle, and the grid is built once in
 * OnCreateView. A click stores the cell's ImageView and target and opens a chooser.
 * OnActivityResult copies the picture over the target and redraws the cell. When chkPhotoEdit is
 * ticked, it also writes a derived off-state icon through ImageHelper.saturationImage, with the
 * off path either taken by swapping "_on." for "_off." or looked up by getStatusOff.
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
	/// 手机控制中心状态栏（开启状态）
	/// </summary>
	public class ToggleMainOn : Android.App.Fragment
	{
		protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;

		protected string iconPath = string.Empty;
		/// <summary>
		/// XML list path from Arguments; both getInfo and getStatusOff use it.
		/// </summary>
		protected string xmlPath = string.Empty;
		protected string targetFile = string.Empty;

		protected CheckBox chkPhotoEdit;
		protected CheckBox chkPhotoSame;

		/// <summary>
		/// Null until a cell is clicked; OnActivityResult checks it first.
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
				// No container means no view, and chkPhotoEdit stays null.
				return null;
			}

			//加载界面
			View toggleLayout = inflater.Inflate(Resource.Layout.SystemUI, container, false);

			// Arguments must exist. A missing "iconPath" leaves iconPath empty, not rootPath.
			if (Arguments.ContainsKey ("iconPath")) {//获取路径
				iconPath = rootPath + Arguments.GetString ("iconPath");
			}
			if (Arguments.ContainsKey ("xmlPath")) {
				xmlPath = Arguments.GetString ("xmlPath");
			}

			//初始化GridView
			List<myFileInfo> itemList = myFileInfo.getInfo(Activity,xmlPath,iconPath,"ToggleMain","StatusOn");
			GridView gvIcon = toggleLayout.FindViewById<GridView>(Resource.Id.gvImageList);
			gvIcon.Adapter = new ImageItemAdapter(Activity, Resource.Layout.AppIconGridViewItem, itemList, 96, 96);

			chkPhotoEdit = toggleLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
			// Left visible and relabelled; its Checked state decides whether an off-state icon is
			// produced.
			chkPhotoEdit.Text = "自动处理图标";

			//注册事件
			gvIcon.ItemClick += OnGridView_ItemClicked;

			return toggleLayout;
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
			string imgFilename = imageView.Tag.ToString();
			// Tag gives the base name; for example, "wifi_on" targets iconPath + "/wifi_on.png".
			targetFile = iconPath + "/" + imgFilename + ".png";

			var imageIntent = new Intent();
			imageIntent.SetType ("image/*");
			imageIntent.SetAction (Intent.ActionGetContent);
			// The ImageView id is the request code, but OnActivityResult uses the stored fields
			// instead.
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
			// Checked before the result code, so any result without a clicked cell is ignored.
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
					throw new ArgumentOutOfRangeException("resultCode");
				}
			}

			Android.Net.Uri uri = data.Data;
			string filePath = ImagePathHelper.getPath(Activity, uri);
			// An unusable path shows a toast, and neither the on nor the off icon is written.
			if (string.IsNullOrEmpty (filePath) || !File.Exists (filePath)) {
				Toast.MakeText (Activity, "此图片异常，请选其它图片", ToastLength.Short).Show ();
				return;
			}

			FileHelper.Copy_File(filePath,targetFile);
			// Receives the on-state path now, before targetFile is reassigned below, so the cell
			// shows the new on icon.
			reloadImage (targetFile);

			//制作状态栏被点击（未开启）状态的图标
			if(chkPhotoEdit.Checked)
			{
				// A simple rename when the path contains "_on.": ".../wifi_on.png" becomes
				// ".../wifi_off.png". Other names get their off-state path from getStatusOff,
				// using the cell's Tag.
				if (targetFile.Contains ("_on.")) {
					targetFile = targetFile.Replace ("_on.", "_off.");
				} else {
					string imgFilename = imageView.Tag.ToString ();
					targetFile = myFileInfo.getStatusOff(Activity,xmlPath,iconPath,"ToggleMain",imgFilename);
				}

				// Reads the originally picked file, not the copied one, and writes the result to
				// the off-state path with factor 0.5f.
				ImageHelper.saturationImage (filePath, targetFile, 0.5f);
			}
		}
		#endregion

		#region 自定义方法
		/// <summary>
		/// Loads at 96 by 96, matching the adapter; being async void, it finishes after the caller
		/// returns.
		/// </summary>
		private async void reloadImage(string filePath)
		{
			Bitmap bitmap = await ImageReadHelper.LoadBitmap (filePath, 96, 96);
			imageView.SetImageBitmap (bitmap);
		}
		#endregion
	}
}
