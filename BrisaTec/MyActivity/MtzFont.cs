/*
 * Builds a font theme package from a working folder under external storage. OnStart fills that
 * folder with description.xml and two preview images from the app assets, but only when the folder
 * is absent. The user picks a font file and optional preview images, and each one is copied into
 * the folder on a background thread. On create, the title and author are written into
 * description.xml and the whole folder is compressed into a .mtz file. OnDestroy deletes the
 * folder, so the next launch starts again from fresh asset copies.
 */
using System;
using System.IO;
using System.Threading;

using BrisaTec.Library;
using BrisaTec.FilePicker;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "制作小米MIUI 6/7字体", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MtzFont : Activity
    {
        protected Button btnThemeInput, btnPreviewSmall, btnPreviewLarge;
        protected EditText edtTitle, edtAuthor;
        protected Button btnThemeCreate;

        /// <summary>
        /// Read once when the activity is constructed. All working files live below this path.
        /// </summary>
        private string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        private string mtzPath = string.Empty;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MtzFont);

            // The working folder that is seeded, edited, compressed and finally deleted.
            mtzPath = rootPath + "/iMeihua/MtzFont";

            #region 获取控件
            btnThemeInput = FindViewById<Button>(Resource.Id.btnThemeInput);
            btnPreviewSmall = FindViewById<Button>(Resource.Id.btnPicture2);
            btnPreviewLarge = FindViewById<Button>(Resource.Id.btnPicture1);

            edtTitle = FindViewById<EditText>(Resource.Id.edtTitle);
            edtAuthor = FindViewById<EditText>(Resource.Id.edtAuthor);

            btnThemeCreate = FindViewById<Button>(Resource.Id.btnThemeCreate);
            #endregion

            #region 绑定事件
            btnThemeInput.Click += onSelectFileClick;

            // Both preview buttons share one handler. The button id is passed as the request code,
            // so OnActivityResult can tell them apart.
            btnPreviewLarge.Click += onSelectImageClick;
            btnPreviewSmall.Click += onSelectImageClick;

            btnThemeCreate.Click += onCreateClick;
            #endregion
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void onCreateClick(object sender, EventArgs e)
        {
            // 获取用户输入的字体名称
            string userInputTitle = edtTitle.Text.Trim();
            // The value is trimmed first, so a title of only spaces counts as empty.
            if (userInputTitle.Length < 1)
            {
                Toast.MakeText(this, "请填写字体名称", ToastLength.Long).Show();
                return;
            }

            // 获取用户输入的作者名称
            string userInputAuthor = edtAuthor.Text.Trim();
            if (userInputAuthor.Length < 1)
            {
                Toast.MakeText(this, "请填写字体作者", ToastLength.Long).Show();
                return;
            }

            // Controls stay disabled after this point. Only a successful font import in
            // OnActivityResult turns them back on.
            disableControls();

            // 修改 description.xml
            ThemeInfo_Edit("title", userInputTitle);
            ThemeInfo_Edit("author", userInputAuthor);
            // The author text is written to both the author and designer nodes.
            ThemeInfo_Edit("designer", userInputAuthor);

            // 生成文件
            string targetPath = FileHelper.GetSavePath(this);
            // For example, title "MyFont" and save path "/sdcard/out" give
            // "/sdcard/out/MyFont.mtz".
            string targetFile = targetPath + "/" + userInputTitle + ".mtz";
            ProgressDialog progressDialog = ProgressDialog.Show(this, "生成中", "正在生成字体，请稍候...", true);
            // Compression runs off the UI thread, so the toast and the dialog dismissal must go
            // through RunOnUiThread.
            new Thread(new ThreadStart(delegate
            {
                string result = FileHelper.DotNetCompress(mtzPath, targetFile);
                // DotNetCompress reports success with the exact string "OK". Any other string is
                // shown as the error text.
                RunOnUiThread(() => { Toast.MakeText(this, result == "OK" ? "成功保存在" + targetPath : "错误：" + result, ToastLength.Long).Show(); });
                RunOnUiThread(() => { progressDialog.Dismiss(); });
            })).Start();
        }

        /// <summary>
        /// 修改 description.xml
        /// </summary>
        private void ThemeInfo_Edit(string nodeName, string nodeValue)
        {

            // 打开文件
            string filename = mtzPath + "/description.xml";

            // Prefixes the name to form an XPath-style expression, for example "title" becomes
            // "//title".
            nodeName = "//" + nodeName;

            // 修改数据
            XmlHelper xml = new XmlHelper(filename);
            xml.SetNodeValue(nodeName, nodeValue);
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        private void Copy_File(string sourceFile, string targetFile, string toastText)
        {
            // Returns at once, and the copy continues on a worker thread. The toast appears and
            // the dialog closes only after FileHelper.Copy_File finishes.
            ProgressDialog progressDialog = ProgressDialog.Show(this, "复制中", "正在导入文件，请稍候...", true);
            new Thread(new ThreadStart(delegate
            {
                FileHelper.Copy_File(sourceFile, targetFile);
                RunOnUiThread(() => { Toast.MakeText(this, toastText, ToastLength.Long).Show(); });
                RunOnUiThread(() => { progressDialog.Dismiss(); });
            })).Start();
        }
        
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            bool resultSucceed = false;
            // Only Ok and Canceled are expected. Any other result code throws.
            switch (resultCode)
            {
                case Result.Ok: resultSucceed = true; break;
                case Result.Canceled: resultSucceed = false; break;
                default: throw new ArgumentOutOfRangeException("resultCode");
            }
            if (!resultSucceed)
                return;

            string targetFile = string.Empty;
            string sourceFile = string.Empty;
            // The request code is the id of the button that started the picker.
            if (requestCode == Resource.Id.btnThemeInput)
            {
                // The file picker returns the chosen path in the "selected_dir" extra.
                sourceFile = data.GetStringExtra("selected_dir");
            }
            else
            {
                // 获取选定图片的路径
                Android.Net.Uri uri = data.Data;
                // The image chooser returns a content Uri, which is resolved to a file path here.
                sourceFile = ImagePathHelper.getPath(this, uri);
            }

            // A missing or nonexistent path stops both the font and the image cases before any
            // copy starts.
            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }
            switch (requestCode)
            {
                case Resource.Id.btnThemeInput:
                    // Proposes the font file name as the title, for example "/sdcard/A.ttf" gives
                    // "A".
                    edtTitle.Text = Path.GetFileNameWithoutExtension(sourceFile);
                    // Whatever font is chosen, it is stored under this fixed name inside the
                    // package.
                    targetFile = mtzPath + "/fonts/Roboto-Regular.ttf";
                    Copy_File(sourceFile, targetFile, "字体已导入");
                    // Re-enables every control that disableControls turns off.
                    btnThemeInput.Enabled = true;
                    btnThemeCreate.Enabled = true;
                    btnPreviewLarge.Enabled = true;
                    btnPreviewSmall.Enabled = true;
                    edtTitle.Enabled = true;
                    edtAuthor.Enabled = true;
                    break;
                case Resource.Id.btnPicture2:
                    targetFile = mtzPath + "/preview/preview_fonts_small_0.jpg";
                    Copy_File(sourceFile, targetFile, "预览小图已导入");
                    // The check mark shows that the preview image has been replaced.
                    btnPreviewSmall.Text = "√预览小图";
                    break;
                case Resource.Id.btnPicture1:
                    targetFile = mtzPath + "/preview/preview_fonts_0.jpg";
                    Copy_File(sourceFile, targetFile, "预览大图已导入");
                    btnPreviewLarge.Text = "√预览大图";
                    break;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // 检查文件
            if (!Directory.Exists(mtzPath))
                try
                {
                    string path = mtzPath + "/description.xml";
                    FileHelper.Copy_AssetsFile(this, "Xiaomi/Font/description.xml", path);
                    path = mtzPath + "/preview/preview_fonts_0.jpg";
                    FileHelper.Copy_AssetsFile(this, "Preview.jpg", path);
                    path = mtzPath + "/preview/preview_fonts_small_0.jpg";
                    FileHelper.Copy_AssetsFile(this, "Xiaomi/Font/preview_fonts_small_0.jpg", path);

                    // The font button is enabled only when all three asset copies succeed. Any
                    // exception disables it and shows its message instead.
                    btnThemeInput.Enabled = true;
                }
                catch (Exception exp)
                {
                    btnThemeInput.Enabled = false;
                    Toast.MakeText(this, exp.Message, ToastLength.Long).Show();
                }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the working folder along with every imported and edited file in it.
            FileHelper.Directory_Delete(this.mtzPath);
        }

        /// <summary>
        /// 选择导入的文件
        /// </summary>
        private void onSelectFileClick(object sender, EventArgs e)
        {
            // Without the seeded description.xml, later edits cannot work, so every control is
            // locked.
            if (!File.Exists(mtzPath + "/description.xml"))
            {
                disableControls();
                Toast.MakeText(this, "未能正常初始化，退出本软件再重新运行。", ToastLength.Long).Show();
                return;
            }
            
            Button btn = (Button)sender;
            // The file type filter comes from the button's Tag and is passed to the picker.
            string filter = (string)btn.Tag;
            Intent intent = new Intent(this, typeof(FilePickerActivity));
            intent.PutExtra("file_types", filter);
            intent.PutExtra("initial_directory", "/");
            StartActivityForResult(intent, btn.Id);
        }

        /// <summary>
        /// 选择导入的图片
        /// </summary>
        private void onSelectImageClick(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            // Replaces the activity's own Intent property with a new get-content request.
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图片"), btn.Id);
        }

        /// <summary>
        /// 关闭操作
        /// </summary>
        private void disableControls()
        {
            // Covers every interactive control, which blocks a second generate or import while
            // work is in progress.
            btnThemeInput.Enabled = false;
            btnThemeCreate.Enabled = false;
            btnPreviewLarge.Enabled = false;
            btnPreviewSmall.Enabled = false;
            edtTitle.Enabled = false;
            edtAuthor.Enabled = false;
        }
    }
}
