/*
 * Lists the VIVO status bar icons in a grid and lets the user replace any of them with a picture
 * from the device. The entries come from myFileInfo.getInfo, using VIVO/Statusbar.xml and the
 * theme folder under external storage. Tapping a cell stores its ImageView and the path of its
 * png, then opens an image chooser. When a picture comes back with Ok, it is written both to that
 * path and to a second path in which "color" is replaced by "white", and the cell is redrawn from
 * the second file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Android.Provider;
using BrisaTec.Library;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "VIVO状态栏图标", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ItzStatus : Activity
    {
        protected CheckBox chkPhotoEdit, chkPhotoSame;
        protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        /// <summary>
        /// This is the cell last tapped, and a result is dropped when no cell is stored.
        /// </summary>
        protected ImageView imageView;
        protected string iconPath = string.Empty;
        /// <summary>
        /// This is built as iconPath + "/" + tag + ".png" and holds the last path written after a
        /// result is handled.
        /// </summary>
        protected string targetFile = string.Empty;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.StatusbarGridView);

            //可选文件夹
            iconPath = rootPath + "/iMeihua/ItzTheme/com.android.systemui";
            List<myFileInfo> imageList = myFileInfo.getInfo(this, "VIVO/Statusbar.xml", iconPath, "Statusbar");
            GridView gridView = FindViewById<GridView>(Resource.Id.gvImageList);
            gridView.Adapter = new ImageItemAdapter(this, Resource.Layout.StatusbarGridViewItem,
                imageList, 60, 40);
            gridView.ItemClick += OnGridView_ItemClicked;

            chkPhotoEdit = FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
            chkPhotoEdit.Visibility = ViewStates.Gone;
            chkPhotoSame = FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
            chkPhotoSame.Visibility = ViewStates.Gone;
        }

        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
            // The cell's tag holds the icon file name without its extension.
            var imageName = imageView.Tag.ToString();
            targetFile = iconPath + "/" + imageName + ".png";

            // This replaces the activity's own Intent property with the picker request.
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            // The request code is the shared cell view id and goes unchecked later; the stored
            // imageView and targetFile decide where the result goes.
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图标"), imageView.Id);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (imageView == null) return; //界面重建后没有点选的图标
            bool resultSucceed = false;
            // Ok continues, Canceled ends quietly, and any other code throws.
            switch (resultCode)
            {
                case Result.Ok:
                    resultSucceed = true;
                    break;
                case Result.Canceled:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("resultCode");
            }
            if (!resultSucceed)
                return;

            Android.Net.Uri uri = data.Data;
            var filePath = ImagePathHelper.getPath(this, uri);
            // A URI that yields no path, or a path with no file, gets a toast and no copy.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            FileHelper.Copy_File(filePath, targetFile);
            // Every "color" in the path becomes "white", so ".../abc_color.png" turns into
            // ".../abc_white.png" and the same picture is copied to both files. A path without
            // "color" is left unchanged, and the second copy rewrites the same file.
            targetFile = targetFile.Replace("color", "white");
            FileHelper.Copy_File(filePath, targetFile);
            reloadImage(targetFile);
        }

        /// <summary>
        /// This loads the file at 60 by 40 and sets it on the stored cell once done, without the
        /// caller waiting.
        /// </summary>
        private async void reloadImage(String filePath)
        {
            Android.Graphics.Bitmap bitmap = await ImageReadHelper.LoadBitmap(
                filePath, 60, 40);
            imageView.SetImageBitmap(bitmap);
        }
    }
}
