/*
 * Lets the user replace Huawei status-bar battery icons of the "normal" group, taken from
 * "Huawei/Battery.xml". The icons live in a fixed systemui drawable-xxhdpi folder. A grid click
 * stores the cell and the target path, then opens the image picker. On the result, the picked
 * image is written under the normal and "battery_black" names. If the checkbox is ticked, it is
 * also written under both charge-animation names. Copy_NewFile adds "_new" copies for levels 7, 15
 * and 28. targetFile is rewritten step by step along the way, so its final value depends on the
 * checkbox.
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
    /// Huawei.SystemUI 的相关设置操作
    /// </summary>
    public class HwtSystemUIBatteryNormal : Fragment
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

            // Uses the status-bar grid layout, which includes the "same icon while charging"
            // checkbox.
            View rootView = inflater.Inflate(Resource.Layout.StatusbarGridView, container, false);

            iconPath = rootPath + "/iMeihua/HwtSystemUI/com.android.systemui/res/drawable-xxhdpi";

            List<myFileInfo> myFileInfoList = myFileInfo.getInfo(this.Activity, "Huawei/Battery.xml", iconPath, "normal");

            GridView gvIconList = rootView.FindViewById<GridView>(Resource.Id.gvImageList);
            // Battery cells are decoded at 60 by 40, the same size reloadImage uses.
            gvIconList.Adapter = new ImageItemAdapter(this.Activity, Resource.Layout.StatusbarGridViewItem, myFileInfoList, 60, 40);
            gvIconList.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(this.OnGridView_ItemClicked);

            chkPhotoEdit = rootView.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
            chkPhotoEdit.Visibility = ViewStates.Gone;
            chkPhotoSame = rootView.FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
            // When this box is ticked, OnActivityResult also overwrites the charging-animation
            // icons.
            chkPhotoSame.Text = "充电状态也用此图标";

            return rootView;
        }

        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);

            string iconName = imageView.Tag.ToString();
            // For example, tag "battery_full" gives iconPath + "/battery_full.png"; the later name
            // rewrites all start from this path.
            targetFile = iconPath + "/" + iconName + ".png";

            Intent photoPickerIntent = new Intent();
            photoPickerIntent.SetType("image/*");
            photoPickerIntent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(photoPickerIntent, "选择图标"), imageView.Id); //点击后调用系统图片选择，并将结果返回  
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The fields are reset after a recreation, so a late result is dropped before its code
            // is examined.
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
                    // Result codes other than Ok and Canceled throw.
                    throw new ArgumentOutOfRangeException(nameof(resultCode));
            }

            if (!resultSucceed) return;

            //获取所选照片path
            var uri = data.Data;

            var sourceFile = ImagePathHelper.getPath(this.Activity, uri);

            // Stops with a message if the picked image cannot be resolved to an existing file.
            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                Toast.MakeText(this.Activity, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            // battery_full.png
            FileHelper.Copy_File(sourceFile, targetFile);
            // Every write is followed by Copy_NewFile, so matching levels also get their "_new"
            // variant.
            Copy_NewFile(sourceFile, targetFile);

            // battery_black_full
            targetFile = targetFile.Replace("battery", "battery_black");
            FileHelper.Copy_File(sourceFile, targetFile);
            Copy_NewFile(sourceFile, targetFile);

            if (chkPhotoSame.Checked)
            {
                //battery_black_charge_anim_full.png
                targetFile = targetFile.Replace("black_", "black_charge_anim_");
                FileHelper.Copy_File(sourceFile, targetFile);
                Copy_NewFile(sourceFile, targetFile);

                //battery_charge_anim_full.png
                targetFile = targetFile.Replace("black_", "");
                FileHelper.Copy_File(sourceFile, targetFile);
                Copy_NewFile(sourceFile, targetFile);
            }

            // Loads whichever name targetFile holds last: the black variant when the box is
            // unticked, the charge-animation name when it is ticked. The image content is the same
            // either way.
            reloadImage(targetFile);
        }

        /// <summary>
        /// 刷新图片
        /// </summary>
        private async void reloadImage(string filePath)
        {
            // The bitmap is set after OnActivityResult has returned, on the cell tapped last.
            var photo = await ImageReadHelper.LoadBitmap(filePath, 60, 40);
            imageView.SetImageBitmap(photo);
        }

        /// <summary>
        /// 增加新版图标，如：battery_1_new.png
        /// </summary>
        private void Copy_NewFile(string sourceFile, string destFile)
        {
            // The suffix test also matches names such as "17.png" or "27.png". For example,
            // ".../battery_black_7.png" gets an extra ".../battery_black_7_new.png".
            if (destFile.EndsWith("7.png") || destFile.EndsWith("15.png") || destFile.EndsWith("28.png"))
            {
                // Replaces every ".png" in the path, so the folder path must not contain ".png".
                destFile = destFile.Replace(".png", "_new.png");
                FileHelper.Copy_File(sourceFile, destFile);
            }
        }
    }
}
