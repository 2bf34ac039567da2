/*
 * Lists the small signal icons of a theme folder on external storage in a grid, and replaces a
 * tapped icon with an image the user picks. OnCreateView sets iconPath, fills the grid through
 * GridView_Init and hides both checkboxes. OnHiddenChanged refills the grid whenever the fragment
 * is shown again. A click stores the tapped ImageView and its destination in fields, then opens an
 * image chooser. OnActivityResult copies the picture to that icon and its white variant, then
 * redraws the thumbnail.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrisaTec.Library;
using System;
using System.IO;
using System.Collections.Generic;

namespace BrisaTec.MyFragment
{
    public class ItzSystemUISignalSmall : Fragment
    {
        protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        protected string iconPath = string.Empty;
        protected string targetFile = string.Empty;

        protected CheckBox chkPhotoEdit;
        protected CheckBox chkPhotoSame;
        protected ImageView imageView;

        protected View signalLayout;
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

            signalLayout = inflater.Inflate(Resource.Layout.StatusbarGridView, container, false);

            // 初始化 GridView
            gvIcon = signalLayout.FindViewById<GridView>(Resource.Id.gvImageList);
            gvIcon.ItemClick += OnGridView_ItemClicked;

            // The same folder that ItzSystemUISignalLarge writes to, and it must be set before
            // GridView_Init.
            iconPath = rootPath + "/iMeihua/ItzTheme/com.android.systemui";
            // Needs gvIcon and iconPath, both assigned above.
            GridView_Init();

            chkPhotoEdit = signalLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoEdit);
            chkPhotoEdit.Visibility = ViewStates.Gone;

            chkPhotoSame = signalLayout.FindViewById<CheckBox>(Resource.Id.chkPhotoSame);
            chkPhotoSame.Visibility = ViewStates.Gone;

            return signalLayout;
        }

        /// <summary>
        /// Refreshing on show lets icons replaced by the large-signal fragment's "same icon" option
        /// appear here without recreating the view.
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
            // Uses the "signal_small" key on the same "VIVO/Signal.xml" entry as the large-signal
            // grid.
            List<myFileInfo> itemList = myFileInfo.getInfo(Activity, "VIVO/Signal.xml", iconPath, "signal_small");
            gvIcon.Adapter = new ImageItemAdapter(Activity, Resource.Layout.StatusbarGridViewItem, itemList, 60, 40);
        }

        private void OnGridView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            imageView = e.View.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
            // The tag is the icon's base name; ".png" is appended to form the destination.
            string filename = imageView.Tag.ToString();

            targetFile = iconPath + "/" + filename + ".png";

            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            // The request code is not checked later; the fields set here decide what is
            // overwritten.
            StartActivityForResult(Intent.CreateChooser(intent, "选择图标"), imageView.Id);

        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Ok continues, Canceled returns, and any other result code throws.
            switch (resultCode)
            {
                case Result.Ok:
                    break;
                case Result.Canceled:
                    return;
                default:
                    throw new ArgumentOutOfRangeException("resultCode");
            }

            // A URI that does not resolve to an existing file gives a toast and leaves all icons
            // unchanged.
            Android.Net.Uri uri = data.Data;
            string filePath = ImagePathHelper.getPath(Activity, uri);
            if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                Toast.MakeText(Activity, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            // 复制文件           
            FileHelper.Copy_File(filePath, targetFile);

            // 白色文件
            targetFile = targetFile.Replace("color", "white");
            // Both copies come from the picked file; ".../signal_small_color_1.png" becomes
            // ".../signal_small_white_1.png", and a name without "color" is simply written twice.
            FileHelper.Copy_File(filePath, targetFile);

            // The white variant is the path reloaded into the tapped cell.
            reloadImage(targetFile);
        }

        /// <summary>
        /// The awaited load is scaled to 60 by 40, the size the grid adapter uses.
        /// </summary>
        private async void reloadImage(string filePath)
        {
            Bitmap bitmap = await ImageReadHelper.LoadBitmap(filePath, 60, 40, string.Empty);
            imageView.SetImageBitmap(bitmap);
        }
    }
}
