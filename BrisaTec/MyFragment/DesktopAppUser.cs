/*
 * Lets the user replace user-app icons shown in a grid. OnCreateView takes the icon folder and
 * list file from the fragment arguments, fills the grid from the "AppUser" entries
 * myFileInfo.getInfo returns, and hooks up the click handler. A click stores the tapped ImageView
 * and the target file path in fields, then opens the system image picker. OnActivityResult reads
 * those same fields to copy the picked image over the target file and redraw the tapped cell, so
 * the click must always come before the result.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Net;
using Android.Views;
using System.Collections.Generic;
using System.IO;
using BrisaTec.Library;

namespace BrisaTec.MyFragment
{
    /// <summary>
    /// 用户桌面图标 的相关设置操作
    /// </summary>
    public class DesktopAppUser : Fragment
    {
        /// <summary>
        /// External storage root; the "iconPath" argument is appended to it, so that argument must
        /// start with a slash.
        /// </summary>
        private string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;

        private string iconPath = string.Empty;
        private string xmlPath = string.Empty;
        private string targetFile = string.Empty;

        protected CheckBox chkPhotoEdit;
        protected ImageView imageView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// 动态界面的生成
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (container == null)
            {
                // Currently in a layout without a container, so no reason to create our view.
                return null;
            }

            View rootView = inflater.Inflate(Resource.Layout.fragment_gridview, container, false);

            // Arguments is read without a null check, so the fragment must be created with a
            // bundle; a missing key leaves that path empty.
            if (Arguments.ContainsKey("iconPath"))
            {
                iconPath = rootPath + Arguments.GetString("iconPath");
            }
            if (Arguments.ContainsKey("xmlPath"))
            {
                xmlPath = Arguments.GetString("xmlPath");
            }

            List<myFileInfo> myFileInfoList;

            // A list path starting with "/data/" goes to the getInfo overload without the
            // activity; any other path goes to the overload that also takes the activity.
            if (xmlPath.StartsWith("/data/"))
                myFileInfoList = myFileInfo.getInfo(xmlPath, iconPath, "AppUser");
            else
                myFileInfoList = myFileInfo.getInfo(this.Activity, xmlPath, iconPath, "AppUser");

            GridView gvIconList = rootView.FindViewById<GridView>(Resource.Id.gvImageList);
            // Cells are decoded at 120 by 120, the same size reloadImage uses when redrawing a
            // replaced icon.
            gvIconList.Adapter = new ImageItemAdapter(this.Activity, Resource.Layout.AppIconGridViewItem, myFileInfoList, 120, 120);
            gvIconList.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(this.OnGridView_ItemClicked);

            chkPhotoEdit = rootView.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
            // The shared grid layout contains this checkbox, but this screen has no use for it, so
            // it is hidden.
            chkPhotoEdit.Visibility = ViewStates.Gone;

            return rootView;
        }

        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);

            // The cell's Tag must hold the icon name without extension; a null Tag would throw on
            // ToString.
            string iconName = imageView.Tag.ToString();
            // For example, icon name "abc" gives iconPath + "/abc.png", the file that will be
            // overwritten.
            targetFile = iconPath + "/" + iconName + ".png";

            Intent photoPickerIntent = new Intent();
            photoPickerIntent.SetType("image/*");
            photoPickerIntent.SetAction(Intent.ActionGetContent);
            // The view id is passed as the request code, but OnActivityResult never reads it; it
            // relies on the imageView and targetFile fields set just above.
            StartActivityForResult(Intent.CreateChooser(photoPickerIntent, "选择图标"), imageView.Id); //点击后调用系统图片选择，并将结果返回 
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            bool resultSucceed = false;

            // Only Ok and Canceled are expected; any other result code throws instead of being
            // ignored.
            switch (resultCode)
            {
                case Result.Ok:
                    resultSucceed = true;
                    break;
                case Result.Canceled:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(resultCode));
            }

            if (!resultSucceed) return;

            //获取所选照片path
            var uri = data.Data;

            // Turns the content URI returned by the picker into a file system path, which may be
            // null or empty.
            var sourceFile = ImagePathHelper.getPath(this.Activity, uri);

            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                Toast.MakeText(this.Activity, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            // Overwrites the icon at targetFile with the picked image.
            FileHelper.Copy_File(sourceFile, targetFile);

            reloadImage(targetFile);
        }

        /// <summary>
        /// 刷新图片
        /// </summary>
        private async void reloadImage(string filePath)
        {
            var photo = await ImageReadHelper.LoadBitmap(filePath, 120, 120);
            imageView.SetImageBitmap(photo);
        }
    }
}
