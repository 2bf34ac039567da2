/*
 * Lists the Wi-Fi icons of a theme folder on external storage in a grid, and replaces a tapped
 * icon with an image the user picks. OnCreateView builds the grid once, with the grid and layout
 * held only as locals. A click stores the tapped ImageView and its destination path in fields,
 * then opens an image chooser. OnActivityResult copies the chosen picture over the icon, copies
 * that result to a "_fully" variant, and redraws the thumbnail.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrisaTec.Library;
using System;

namespace BrisaTec.MyFragment
{
    public class HwtSystemUIWifi : Fragment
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

            View signalLayout = inflater.Inflate(Resource.Layout.StatusbarGridView, container, false);

            // 初始化 GridView
            iconPath = rootPath + "/iMeihua/HwtSystemUI/com.android.systemui/res/drawable-xxhdpi";
            // Uses the "Huawei/Signal.xml" entry with the "wifi" key, so the Wi-Fi items come from
            // the same entry as the signal items.
            var itemList = myFileInfo.getInfo(Activity, "Huawei/Signal.xml", iconPath, "wifi");

            GridView gvIcon = signalLayout.FindViewById<GridView>(Resource.Id.gvImageList);
            // 60 and 40 match the size reloadImage uses, so a redrawn cell keeps the grid's
            // thumbnail size.
            gvIcon.Adapter = new ImageItemAdapter(Activity, Resource.Layout.StatusbarGridViewItem, itemList, 60, 40);
            gvIcon.ItemClick += OnGridView_ItemClicked;

            chkPhotoEdit = signalLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
            chkPhotoEdit.Visibility = ViewStates.Gone;

            chkPhotoSame = signalLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
            chkPhotoSame.Visibility = ViewStates.Gone;
            return signalLayout;
        }

        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
            // The tag becomes the file's base name; ".png" is appended below.
            string filename = imageView.Tag.ToString();

            targetFile = iconPath + "/" + filename + ".png";

            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            // The request code is not checked later; the stored fields alone decide which icon is
            // replaced.
            StartActivityForResult(Intent.CreateChooser(intent, "选择图标"), imageView.Id);

        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (imageView == null) return; //界面重建后没有点选的图标
            // Because the null check comes first, even an Ok result is dropped when no icon was
            // tapped in this instance.
            switch (resultCode)
            {
                case Result.Ok:
                    break;
                case Result.Canceled:
                    return;
                default:
                    throw new ArgumentOutOfRangeException("resultCode");
            }

            // The picked URI is turned into a file path; if that fails or the file is absent, the
            // user gets a toast and nothing is copied.
            Android.Net.Uri uri = data.Data;
            string filePath = ImagePathHelper.getPath(Activity, uri);
            if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                Toast.MakeText(Activity, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            // 复制文件           
            FileHelper.Copy_File(filePath, targetFile);

            // fully
            filePath = targetFile;
            // Copies from the freshly written icon; ".../wifi_x.png" becomes
            // ".../wifi_x_fully.png" because Replace changes each ".png".
            targetFile = targetFile.Replace(".png", "_fully.png");
            FileHelper.Copy_File(filePath, targetFile);

            // The thumbnail is reloaded from the "_fully" copy, the last file written.
            reloadImage(targetFile);
        }

        /// <summary>
        /// The load runs asynchronously, and the bitmap is applied to the imageView field once it
        /// completes.
        /// </summary>
        private async void reloadImage(string filePath)
        {
            Bitmap bitmap = await ImageReadHelper.LoadBitmap(filePath, 60, 40, string.Empty);
            imageView.SetImageBitmap(bitmap);
        }
    }
}
