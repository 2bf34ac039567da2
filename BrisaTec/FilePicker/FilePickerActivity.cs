/*
 * Lets the user browse folders and pick a file or a folder, then hands the choice back to the
 * caller as the activity result. The caller passes the allowed extensions in "file_types", a
 * "mode" number and an "initial_directory". Show_Directory fills the list that the adapter shares,
 * and both item clicks and the up button go back through it. Clicking a folder opens it. Clicking
 * a file returns that file, except in mode 2, where only the confirm button returns, handing back
 * the current folder. Both cases put the path under "selected_dir".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace BrisaTec.FilePicker
{
    [Activity(Label = "选择文件")]
    public class FilePickerActivity : Activity
    {
        /// <summary>
        /// Entries must be lower-case extensions with their dot, because Show_Directory lowercases
        /// each file's extension before matching: ".itz|.zip" gives [".itz", ".zip"], and
        /// "Theme.ITZ" matches.
        /// </summary>
        private string[] fileTypes;
        private int mode;
        private string currentDir;
        /// <summary>
        /// This is the same list object the adapter reads, so Show_Directory edits it in place and
        /// notifies the adapter instead of handing it a new list.
        /// </summary>
        private List<string> items = new List<string>();

        private TextView directoryInfo;
        private FileListAdapter adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.filepicker_mainactivity);

            fileTypes = Intent.GetStringExtra("file_types").Split('|');
            mode = Intent.GetIntExtra("mode", 0);

            directoryInfo = FindViewById<TextView>(Resource.Id.directoryInfo);
            ListView directoryList = FindViewById<ListView>(Resource.Id.directoryList);
            adapter = new FileListAdapter(this, items);
            directoryList.Adapter = adapter;
            directoryList.ItemClick += onItemClick;

            FindViewById<Button>(Resource.Id.btnNavUp).Click += onNavUpClick;
            Button btnConfirm = FindViewById<Button>(Resource.Id.btnConfirm);
            btnConfirm.Enabled = mode == 2;
            btnConfirm.Click += (sender, e) => Return_Result(currentDir);
            FindViewById<Button>(Resource.Id.btnCancel).Click += (sender, e) => { SetResult(Result.Canceled); Finish(); };

            Show_Directory(Intent.GetStringExtra("initial_directory"));
        }

        /// <summary>
        /// 显示文件夹：子文件夹在前，然后是符合类型的文件
        /// </summary>
        private void Show_Directory(string path)
        {
            string[] dirs, files;
            // Any failure, such as a missing or unreadable folder, returns before currentDir or
            // the list change, so the view stays on the previous folder. On the first call the
            // list stays empty and currentDir stays null.
            try
            {
                dirs = Directory.GetDirectories(path).OrderBy(d => d).ToArray();
                files = Directory.GetFiles(path).Where(f => fileTypes.Contains(Path.GetExtension(f).ToLower())).OrderBy(f => f).ToArray();
            }
            catch (Exception)
            {
                return;
            }
            currentDir = path;
            directoryInfo.Text = path;
            items.Clear();
            items.AddRange(dirs);
            items.AddRange(files);
            adapter.NotifyDataSetChanged();
        }

        private void onItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            string path = items[e.Position];
            if (Directory.Exists(path))
                Show_Directory(path);
            else if (mode != 2)
                Return_Result(path);
        }

        private void onNavUpClick(object sender, EventArgs e)
        {
            // Stops at the top: GetDirectoryName turns "/a/b" into "/a" but gives null for "/" or
            // for a null currentDir, so nothing happens.
            string parent = Path.GetDirectoryName(currentDir);
            if (parent != null)
                Show_Directory(parent);
        }

        private void Return_Result(string path)
        {
            Intent intent = new Intent();
            intent.PutExtra("selected_dir", path);
            SetResult(Result.Ok, intent);
            Finish();
        }

        private class FileListAdapter : BaseAdapter<string>
        {
            Activity _CurrentContext;
            List<string> _items;

            public FileListAdapter(Activity currentContext, List<string> items)
            {
                _CurrentContext = currentContext;
                _items = items;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Rows are recycled, so both the icon and the name are set on every call to
                // overwrite what the reused row showed before.
                if (convertView == null)
                {
                    convertView = _CurrentContext.LayoutInflater.Inflate(Resource.Layout.filepicker_listitem, null);
                }
                string path = _items[position];
                convertView.FindViewById<ImageView>(Resource.Id.file_picker_image).SetImageResource(Directory.Exists(path) ? Resource.Drawable.filepicker_folder : Resource.Drawable.filepicker_file);
                convertView.FindViewById<TextView>(Resource.Id.file_picker_text).Text = Path.GetFileName(path);
                return convertView;
            }

            public override int Count
            {
                get { return _items.Count; }
            }

            public override string this[int position]
            {
                get { return _items[position]; }
            }
        }
    }
}
