/*
 * Lists the battery-charge icons of a theme folder on external storage in a grid, and replaces a
 * tapped icon with an image the user picks. OnCreateView inflates the layout, hooks up the grid
 * click, sets iconPath and fills the grid through GridView_Init. OnHiddenChanged refills the grid
 * each time the fragment is shown again. A grid click stores the tapped ImageView and the
 * destination path in fields, then opens an image chooser. OnActivityResult reads those fields to
 * copy the chosen picture over the icon and its black variant, adds "_new" copies for some names,
 * and redraws the thumbnail, so a click must come before a result.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrisaTec.Library;
using System;
using System.Collections.Generic;
using System.IO;

namespace BrisaTec.MyFragment
{
    public class HwtSystemUIBatteryCharge : Fragment
    {
        /// <summary>
        /// Read once, when the fragment object is constructed.
        /// </summary>
        protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        protected string iconPath = string.Empty;
        protected string targetFile = string.Empty;

        protected CheckBox chkPhotoEdit;
        protected CheckBox chkPhotoSame;
        protected ImageView imageView;

        protected View batteryLayout;
        protected GridView gvIcon;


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

            // 充电类型
            batteryLayout = inflater.Inflate(Resource.Layout.StatusbarGridView, container, false);
            gvIcon = batteryLayout.FindViewById<GridView>(Resource.Id.gvImageList);
            gvIcon.ItemClick += OnGridView_ItemClicked;

            // The same folder is listed by the grid and written to by OnActivityResult, and it
            // must be set before GridView_Init runs.
            iconPath = rootPath + "/iMeihua/HwtSystemUI/com.android.systemui/res/drawable-xxhdpi";
            // Needs both gvIcon and iconPath, so it has to follow the two assignments above.
            GridView_Init();


            chkPhotoEdit = batteryLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
            chkPhotoEdit.Visibility = ViewStates.Gone;

            chkPhotoSame = batteryLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
            chkPhotoSame.Visibility = ViewStates.Gone;


            return batteryLayout;
        }

        /// <summary>
        /// Rebuilds the adapter whenever the fragment becomes visible, so the thumbnails show
        /// whatever is in the folder at that moment.
        /// </summary>
        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            if (!hidden)
            {
                GridView_Init();
            }
        }

        private void GridView_Init()
        {
            // Builds the items from the "Huawei/Battery.xml" entry, the icon folder and the
            // "charge" key.
            List<myFileInfo> itemList = myFileInfo.getInfo(Activity, "Huawei/Battery.xml", iconPath, "charge");
            // 60 and 40 are the thumbnail dimensions, the same ones reloadImage uses when it
            // redraws a replaced icon.
            gvIcon.Adapter = new ImageItemAdapter(Activity, Resource.Layout.StatusbarGridViewItem, itemList, 60, 40);
        }

        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
            // The tag is used as a base name with no extension: a tag of "x" yields targetFile
            // ".../drawable-xxhdpi/x.png".
            string filename = imageView.Tag.ToString();

            targetFile = iconPath + "/" + filename + ".png";

            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            // The request code is the ImageView id, but OnActivityResult never reads it and relies
            // on the imageView and targetFile fields instead.
            StartActivityForResult(Intent.CreateChooser(intent, "选择图标"), imageView.Id);

        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Ok continues, Canceled returns silently, and any other result code throws.
            switch (resultCode)
            {
                case Result.Ok:
                    break;
                case Result.Canceled:
                    return;
                default:
                    throw new ArgumentOutOfRangeException("resultCode");
            }

            // Resolves the picked content URI to a file path; if that gives no path or no existing
            // file, a toast is shown and nothing is copied.
            Android.Net.Uri uri = data.Data;
            string filePath = ImagePathHelper.getPath(Activity, uri);
            if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                Toast.MakeText(Activity, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            // 复制文件           
            FileHelper.Copy_File(filePath, targetFile);
            // Adds a "_new" copy when the destination name has one of the suffixes checked in
            // Copy_NewFile.
            Copy_NewFile(filePath, targetFile);

            // 黑色文件
            targetFile = targetFile.Replace("battery", "battery_black");
            // Replace changes every "battery" in the path, so ".../battery_x.png" becomes
            // ".../battery_black_x.png"; a name without "battery" stays the same, and the same
            // file is written again.
            FileHelper.Copy_File(filePath, targetFile);
            Copy_NewFile(filePath, targetFile);

            // Redraws the tapped cell from the black variant, which is the last path written.
            reloadImage(targetFile);
        }

        /// <summary>
        /// The load is awaited off the click path, then the bitmap is set on whatever imageView
        /// holds at that moment.
        /// </summary>
        private async void reloadImage(string filePath)
        {
            Bitmap bitmap = await ImageReadHelper.LoadBitmap(filePath, 60, 40, string.Empty);
            imageView.SetImageBitmap(bitmap);
        }

        // 复制新充电画面文件
        private void Copy_NewFile(string sourceFile, string destFile)
        {
            // EndsWith tests a suffix, so "17.png" and "27.png" also match "7.png"; a match turns
            // "a_15.png" into "a_15_new.png".
            if (destFile.EndsWith("7.png") || destFile.EndsWith("15.png") || destFile.EndsWith("28.png"))
            {
                destFile = destFile.Replace(".png", "_new.png");
                FileHelper.Copy_File(sourceFile, destFile);
            }
        }
    }
}
