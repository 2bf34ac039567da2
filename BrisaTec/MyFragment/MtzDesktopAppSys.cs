/*
 * Lets the user replace MIUI theme system-app icons in the fixed folder
 * iMeihua/MtzTheme/icons/res/drawable-xxhdpi, listed from the "AppSys" entries of
 * "Xiaomi/AppSys.xml". A grid click stores the tapped ImageView and the target path, then opens
 * the image picker. OnActivityResult copies the chosen image to that path, and Copy_Files copies
 * it to the extra file names of related packages. The cell is then redrawn at 120 by 120.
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
    /// Miui.DesktopAppSys 的相关设置操作
    /// </summary>
    public class MtzDesktopAppSys : Fragment
    {
        protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;

        protected string iconPath = string.Empty;
        protected string targetFile = string.Empty;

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

            // The folder is fixed, so no fragment arguments are read.
            iconPath = rootPath + "/iMeihua/MtzTheme/icons/res/drawable-xxhdpi";

            // The list file and the "AppSys" group name are fixed for the MIUI theme.
            List<myFileInfo> myFileInfoList = myFileInfo.getInfo(this.Activity, "Xiaomi/AppSys.xml", iconPath, "AppSys");

            GridView gvIconList = rootView.FindViewById<GridView>(Resource.Id.gvImageList);
            // Cells are decoded at 120 by 120, the same size reloadImage uses.
            gvIconList.Adapter = new ImageItemAdapter(this.Activity, Resource.Layout.AppIconGridViewItem, myFileInfoList, 120, 120);
            gvIconList.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(this.OnGridView_ItemClicked);

            chkPhotoEdit = rootView.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
            chkPhotoEdit.Visibility = ViewStates.Gone;

            return rootView;
        }

        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);

            string iconName = imageView.Tag.ToString();
            // The separator here is two slashes, e.g. iconPath + "//com.android.camera.png".
            // Copy_Files still gets "com.android.camera" from it, while the extra copies use a
            // single slash.
            targetFile = iconPath + "//" + iconName + ".png";

            Intent photoPickerIntent = new Intent();
            photoPickerIntent.SetType("image/*");
            photoPickerIntent.SetAction(Intent.ActionGetContent);
            // The view id is passed as the request code and never checked in OnActivityResult.
            StartActivityForResult(Intent.CreateChooser(photoPickerIntent, "选择图标"), imageView.Id); //点击后调用系统图片选择，并将结果返回 
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The stored cell and path are lost on recreation, so a late result returns here
            // before its code is examined.
            if (imageView == null) return; //界面重建后没有点选的图标
            bool resultSucceed = false;

            switch (resultCode)
            {
                case Result.Ok:
                    resultSucceed = true;
                    break;
                case Result.Canceled:
                    break;
                default:
                    // Only Ok and Canceled are handled; any other code throws.
                    throw new ArgumentOutOfRangeException(nameof(resultCode));
            }

            if (!resultSucceed) return;

            //获取所选照片path
            var uri = data.Data;

            var sourceFile = ImagePathHelper.getPath(this.Activity, uri);

            // An unresolvable URI or a missing file ends the handler with a message, and nothing
            // is written.
            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                Toast.MakeText(this.Activity, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            // 复制到 drawable-xxhdpi 目录
            FileHelper.Copy_File(sourceFile, targetFile);
            // Uses the targetFile set by the last click to decide the extra copies.
            Copy_Files(sourceFile);

            reloadImage(targetFile);
        }

        /// <summary>
        /// 复制文件到其他路径
        /// </summary>
        private void Copy_Files(string sourceFile)
        {
            // Takes the package name from the target path, e.g. ".../com.android.mms.png" gives
            // "com.android.mms".
            string fileName = Path.GetFileNameWithoutExtension(targetFile);
            List<string> destList = new List<string>();

            // Maps each listed package to alternate icon names in the same folder. For example,
            // "com.android.mms" adds the telephony provider and cloud messaging names, so one pick
            // writes three files.
            switch (fileName)
            {
                case "com.android.calendar":
                    destList.Add(iconPath + "/com.android.providers.calendar.png");
                    break;
                case "com.android.camera":
                    destList.Add(iconPath + "/com.android.camera2.png");
                    break;
                case "com.android.contacts.activities.TwelveKeyDialer":
                    destList.Add(iconPath + "/com.android.providers.contacts.CallLogProvider.png");
                    break;
                case "com.android.contacts":
                    destList.Add(iconPath + "/com.android.providers.contacts.png");
                    break;
                case "com.miui.securitycenter":
                    destList.Add(iconPath + "/com.miui.securitycenter.Main.png");
                    destList.Add(iconPath + "/com.miui.securitycenter.MainActivity.png");
                    break;
                case "com.android.providers.downloads":
                    destList.Add(iconPath + "/com.android.providers.downloads.ui.png");
                    break;
                case "com.android.mms":
                    destList.Add(iconPath + "/com.android.providers.telephony.png");
                    destList.Add(iconPath + "/com.xiaomi.xmsf.CloudMessaging.png");
                    break;
                case "com.miui.bugreport.ui.MainActivity":
                    destList.Add(iconPath + "/com.miui.bugreport.ui.TypeSelectionActivity.png");
                    break;
                case "com.miui.video":
                    destList.Add(iconPath + "/com.miui.videoplayer.png");
                    break;
                case "com.xiaomi.gamecenter":
                    destList.Add(iconPath + "/com.xiaomi.gamecenter.pad.png");
                    break;
                case "com.xiaomi.shop":
                    destList.Add(iconPath + "/com.xiaomi.padshop.png");
                    destList.Add(iconPath + "/com.xiaomi.shop.activity.MainTabActivity.png");
                    break;
                case "com.miui.fmradio":
                    destList.Add(iconPath + "/com.miui.fm.png");
                    break;
                case "com.miui.gallery":
                    destList.Add(iconPath + "/com.android.gallery3d.png");
                    break;
                case "com.xiaomi.market":
                    destList.Add(iconPath + "/com.miui.supermarket.png");
                    break;
                // Unlisted names produce a null list, so only the main icon is written.
                default:
                    destList = null;
                    break;
            }

            if (destList != null && destList.Count > 0)
            {
                foreach (var file in destList)
                {
                    // Every extra name is overwritten with the same picked image.
                    FileHelper.Copy_File(sourceFile, file);
                }
            }
        }

        /// <summary>
        /// 刷新图片（小米图标）
        /// </summary>
        private async void reloadImage(string filePath)
        {
            // Redraws the tapped cell from the main target file.
            var photo = await ImageReadHelper.LoadBitmap(filePath, 120, 120);
            imageView.SetImageBitmap(photo);
        }
    }
}
