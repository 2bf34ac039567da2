/*
 * Lets the user replace app icons in a theme folder on external storage one at a time. OnCreate
 * lists entries for the App25 key against the appicons folder in a grid and reads a target size
 * from the launcher background icon. A grid tap remembers the tapped ImageView and its target .png
 * path and opens the image chooser; OnActivityResult copies or resizes the picked image into that
 * path and refreshes the thumbnail.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Views;
using System.Collections.Generic;
using BrisaTec.Library;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "VIVO应用图标", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ItzIconApp : Activity
    {
        private string rootPath = global::Android.OS.Environment.ExternalStorageDirectory.Path;
        private string itzPath = string.Empty;
        private string targetFile = string.Empty;
        private int sourceWidth;
        private int sourceHeight;
        private int targetWidth;
        private int targetHeight;
        protected CheckBox chkPhotoEdit;
        protected ImageView imageView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.IconList);

            itzPath = rootPath + "/iMeihua/ItzTheme/appicons";

            List<myFileInfo> myList = myFileInfo.getInfo(this, "VIVO/AppSys.xml", itzPath, "App25");

            GridView gridView = FindViewById<GridView>(Resource.Id.gvImageList);
            gridView.Adapter = new ImageItemAdapter(this, Resource.Layout.AppIconGridViewItem, myList, 120, 120);
            gridView.ItemClick += new System.EventHandler<global::Android.Widget.AdapterView.ItemClickEventArgs>(OnGridView_ItemClicked);

            chkPhotoEdit = FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);

            // The target size comes from the launcher icon background image and is read once here,
            // not per pick.
            ImageHelper.calculateImageSize(rootPath + "/iMeihua/ItzTheme/launcher/icon_bg_one.png", ref targetWidth, ref targetHeight);
        }

        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
            string imageName = imageView.Tag.ToString();
            // The item's Tag holds the icon name, e.g. a tag of phone gives appicons/phone.png;
            // this path and imageView are the state OnActivityResult relies on.
            targetFile = itzPath + "/" + imageName + ".png";

            Intent = new Android.Content.Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图标"), imageView.Id);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (imageView == null) return; //界面重建后没有点选的图标
            switch (resultCode)
            {
                case Result.Ok:
                    break;
                case Result.Canceled:
                    return;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(resultCode));
            }

            global::Android.Net.Uri uri = data.Data;


            string sourceFile = ImagePathHelper.getPath(this, uri);
            if (string.IsNullOrEmpty(sourceFile) || !System.IO.File.Exists(sourceFile))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Short).Show();
                return;
            }

            ImageHelper.calculateImageSize(sourceFile, ref sourceWidth, ref sourceHeight);

            // With resizing checked, an image already of the target size is copied unchanged and
            // any other is scaled, e.g. 192x192 onto a 144x144 target; unchecked, the image is
            // copied as is whatever its size.
            if (chkPhotoEdit.Checked)
            {
                if (sourceWidth == targetWidth && sourceHeight == targetHeight)
                {
                    FileHelper.Copy_File(sourceFile, targetFile);
                }
                else
                {
                    ImageHelper.resizeImage(sourceFile, targetFile, targetWidth, targetHeight);
                }
            }
            else
            {
                FileHelper.Copy_File(sourceFile, targetFile);
            }


            reloadImage(targetFile);
            Toast.MakeText(this, "图标已导入", ToastLength.Long).Show();
        }

        /// <summary>
        /// Reloads the written file as a 120 by 120 bitmap without blocking the UI and shows it in
        /// the remembered ImageView.
        /// </summary>
        private async void reloadImage(string filePath)
        {
            Bitmap bitmap = await ImageReadHelper.LoadBitmap(filePath, 120, 120, string.Empty);
            imageView.SetImageBitmap(bitmap);
        }
    }
}
