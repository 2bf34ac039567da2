/*
 * Lets the user replace Huawei theme system-app icons in the fixed folder iMeihua/HwtTheme/icons
 * on external storage. The grid is filled from the "AppSys" entries of "Huawei/AppSys.xml".
 * Tapping a cell stores the ImageView and the target path, then opens the image picker.
 * OnActivityResult copies the picked image to that path, and Copy_Files then copies it to extra
 * file names so that related packages show the same icon. The cell is then redrawn from the copied
 * file.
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
    /// Huawei.DesktopAppSys 的相关设置操作
    /// </summary>
    public class HwtDesktopAppSys : Fragment
    {
        /// <summary>
        /// These fields are protected rather than private, unlike the user-app fragment, so
        /// subclasses can reach the paths and the tapped view.
        /// </summary>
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

            // The folder is fixed and does not come from arguments, so this fragment needs no
            // bundle.
            iconPath = rootPath + "/iMeihua/HwtTheme/icons";

            // The list file and the "AppSys" group name are fixed for the Huawei theme.
            List<myFileInfo> myFileInfoList = myFileInfo.getInfo(this.Activity, "Huawei/AppSys.xml", iconPath, "AppSys");

            GridView gvIconList = rootView.FindViewById<GridView>(Resource.Id.gvImageList);
            // Cells are decoded at 120 by 120, matching reloadImage.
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
            // For example, tag "com.huawei.camera" gives iconPath + "/com.huawei.camera.png";
            // Copy_Files later reads this name back.
            targetFile = iconPath + "/" + iconName + ".png";

            Intent photoPickerIntent = new Intent();
            photoPickerIntent.SetType("image/*");
            photoPickerIntent.SetAction(Intent.ActionGetContent);
            // The request code is the view id, which OnActivityResult does not check.
            StartActivityForResult(Intent.CreateChooser(photoPickerIntent, "选择图标"), imageView.Id); //点击后调用系统图片选择，并将结果返回 
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The fields are not saved in a bundle, so after a recreation both are reset. This
            // check comes before the result-code switch, so a late result then returns quietly,
            // whatever its code.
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
                    // Any result code other than Ok or Canceled throws.
                    throw new ArgumentOutOfRangeException(nameof(resultCode));
            }

            if (!resultSucceed) return;

            //获取所选照片path
            var uri = data.Data;

            var sourceFile = ImagePathHelper.getPath(this.Activity, uri);

            // The picked path is empty, or the file does not exist; nothing is written.
            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                Toast.MakeText(this.Activity, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            // 复制到 icons 目录
            FileHelper.Copy_File(sourceFile, targetFile);
            // Must run after targetFile has been set by the click, because Copy_Files takes the
            // package name from it.
            Copy_Files(sourceFile);

            reloadImage(targetFile);
        }

        /// <summary>
        /// 复制文件到其他路径
        /// </summary>
        private void Copy_Files(string sourceFile)
        {
            // Recovers the package name from the target path, e.g.
            // ".../icons/com.android.phone.png" gives "com.android.phone".
            string fileName = Path.GetFileNameWithoutExtension(targetFile);
            List<string> destList = new List<string>();

            // Maps the package name to extra icon files in the same folder. For example,
            // "com.android.phone" adds the dialer activity and incallui names, so one pick writes
            // three files in total.
            switch (fileName)
            {
                case "com.huawei.camera":
                    //相机.
                    destList.Add(iconPath + "/com.android.hwcamera.png");
                    break;
                case "com.android.phone":
                    destList.Add(iconPath + "/com.android.contacts.activities.DialtactsActivity.png");
                    destList.Add(iconPath + "/com.android.incallui.png");
                    break;
                case "com.android.wallpaper":
                    //相册/图库
                    destList.Add(iconPath + "/com.android.gallery3d.app.FreeShareItem.png");
                    destList.Add(iconPath + "/com.android.gallery3d.app.PhotoShareItem.png");
                    destList.Add(iconPath + "/com.android.gallery3d.png");
                    break;
                case "com.huawei.hwvplayer":
                    //视频.
                    destList.Add(iconPath + "/com.android.hwcamera.VideoCamera.png");
                    destList.Add(iconPath + "/com.android.videoeditor.png");
                    destList.Add(iconPath + "/com.huawei.hwvplayer.youku.png");
                    destList.Add(iconPath + "/com.tiantian.android.player.video.png");
                    break;
                case "com.android.mirror":
                    //热点.
                    destList.Add(iconPath + "/com.android.hwmirror.png");
                    destList.Add(iconPath + "/com.android.hwmirror.Mirror.png");
                    break;
                case "com.android.mms":
                    //短信.
                    destList.Add(iconPath + "/com.android.mms.ui.ComposeMessageActivity.png");
                    destList.Add(iconPath + "/com.android.mms.ui.ConversationList.png");
                    destList.Add(iconPath + "/com.huawei.message.png");
                    break;
                case "com.android.nfc":
                    destList.Add(iconPath + "/com.huawei.android.nfctag.png");
                    break;
                case "com.android.stk":
                    destList.Add(iconPath + "/com.android.stk.StkLauncherActivity.png");
                    break;
                case "com.huawei.accountagent":
                    destList.Add(iconPath + "/com.huawei.android.ds.png");
                    break;
                case "com.huawei.android.airsharing":
                    destList.Add(iconPath + "/com.huawei.android.airsharingcast.png");
                    break;
                case "com.android.browser":
                    //内置浏览器
                    destList.Add(iconPath + "/com.huawei.android.browser.png");
                    break;
                case "huawei.com.android.manager":
                    destList.Add(iconPath + "/com.huawei.android.dmclient.png");
                    break;
                case "com.huawei.gamecenter":
                    destList.Add(iconPath + "/com.huawei.gamebox.png");
                    break;
                case "com.huawei.health":
                    destList.Add(iconPath + "/com.huawei.samplepedometer.png");
                    break;
                case "com.huawei.hicare":
                    destList.Add(iconPath + "/com.huawei.phoneservice.png");
                    break;
                case "com.huawei.systemmanager":
                    destList.Add(iconPath + "/com.huawei.SecurityGuard.png");
                    break;
                case "com.android.keyguard.keyguardplus.OneKeyLockActivity":
                    destList.Add(iconPath + "/com.huawei.privacymode.png");
                    break;
                case "com.huawei.android.FMRadio":
                    destList.Add(iconPath + "/com.mediatek.FMRadio.png");
                    break;
                case "com.huawei.arnavigation":
                    destList.Add(iconPath + "/com.huawei.icos.ar.png");
                    break;
                case "com.huawei.skytone":
                    destList.Add(iconPath + "/com.huawei.hiskytone.png");
                    break;
                // Names not listed get no extra copies; the null list skips the loop below.
                default:
                    destList = null;
                    break;
            }

            if (destList != null && destList.Count > 0)
            {
                foreach (var file in destList)
                {
                    // Each extra destination is overwritten with the same source image as the main
                    // icon.
                    FileHelper.Copy_File(sourceFile, file);
                }
            }
        }

        /// <summary>
        /// 刷新图片
        /// </summary>
        private async void reloadImage(string filePath)
        {
            // Redraws the tapped cell from the main target file, not from the extra copies.
            var photo = await ImageReadHelper.LoadBitmap(filePath, 120, 120);
            imageView.SetImageBitmap(photo);
        }
    }
}
