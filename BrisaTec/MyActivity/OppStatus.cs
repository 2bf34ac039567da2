/*
 * Shows a theme's status-bar icons in a grid and lets the user replace any of them with an image
 * from the gallery. Grid items come from myFileInfo.getInfo, using an asset XML list and the
 * systemui xxhdpi folder. Tapping an item stores its ImageView and target PNG path, then opens a
 * system image chooser. On return, the chosen file is copied over the target PNG and over a
 * matching "_black" PNG, and the tapped cell is reloaded. imageView and targetFile carry the state
 * from the click to the result.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using System.Collections.Generic;
using BrisaTec.Library;
using BrisaTec.FilePicker;
using System.Runtime;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "OPPO状态栏图标", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OppStatus : Activity
    {
        protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        protected string iconPath = string.Empty;
        protected string targetFile = string.Empty;
        protected CheckBox chkPhotoEdit, chkPhotoSame;
        protected ImageView imageView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.StatusbarGridView);
            iconPath = rootPath + "/iMeihua/OppTheme/com.android.systemui/res/drawable-xxhdpi";
            List<myFileInfo> list = myFileInfo.getInfo(this, "OPPO/Statusbar.xml", iconPath, "Statusbar");
            GridView gridView = FindViewById<GridView>(Resource.Id.gvImageList);
            gridView.Adapter = new ImageItemAdapter(this, Resource.Layout.StatusbarGridViewItem, list, 60, 40);
            gridView.ItemClick += OnGridView_ItemClicked;
            chkPhotoEdit = FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
            // The layout's two checkboxes are hidden; this screen does not read them.
            chkPhotoEdit.Visibility = ViewStates.Gone;
            chkPhotoSame = FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
            chkPhotoSame.Visibility = ViewStates.Gone;
        }
        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
            // The tag holds the icon's file name without extension. For example, tag "abc" gives
            // the target iconPath/abc.png.
            string fileName = imageView.Tag.ToString();
            targetFile = iconPath + "/" + fileName + ".png";
            // Replaces the activity's own Intent property with the chooser request.
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);//android.intent.action.GET_CONTENT
            // The view id is used as the request code, but OnActivityResult does not check it.
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图标"), imageView.Id);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // After the activity is re-created no icon has been tapped, so the result is ignored.
            if (imageView == null) return; //界面重建后没有点选的图标
            bool gotResult = false;
            switch (resultCode)
            {
                case Result.Ok:
                    gotResult = true;
                    break;
                case Result.Canceled:
                    gotResult = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("resultCode");
            }
            if (!gotResult) return;

            Android.Net.Uri selectedImage = data.Data;
            string resultFile = ImagePathHelper.getPath(this, selectedImage);
            if (string.IsNullOrEmpty(resultFile) || !File.Exists(resultFile))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }
            FileHelper.Copy_File(resultFile, targetFile);
            // Turns, for example, iconPath/abc.png into iconPath/abc_black.png, so both variants
            // get the same image.
            targetFile = targetFile.Replace(".png", "_black.png");
            FileHelper.Copy_File(resultFile, targetFile);
            reloadImage(targetFile);
        }


        /// <summary>
        /// Loads the copied file as a 60 by 40 bitmap off the click path, then sets it on the cell
        /// that was tapped.
        /// </summary>
        private async void reloadImage(string filePath)
        {
            var bm1 = await ImageReadHelper.LoadBitmap(filePath, 60, 40);
            imageView.SetImageBitmap(bm1);
        }
    }
}
