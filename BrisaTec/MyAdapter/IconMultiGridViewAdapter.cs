/*
 * Backs an icon grid with a list of app entries and reuses item views through a ViewHolder stored
 * in each view's Tag. Selection lives in each entry's IsSelected flag. selectAll and AddAll change
 * the list and refresh the grid, while ChangeSelection flips one flag and updates only the tapped
 * view. IsSelect controls whether the checkmark image is shown at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace BrisaTec
{
    /// <summary>
    /// 图标多选适配器
    /// </summary>
    public class IconMultiGridViewAdapter : BaseAdapter<IconAppInfo>
    {
        private Context mContext;//上下文环境
        private LayoutInflater inflater;//布局
        private List<IconAppInfo> data;//数据包
        /// <summary>
        /// Read only in GetView; changing it through IsSelect does not refresh the grid, so rows on
        /// screen change only when GetView runs again.
        /// </summary>
        private bool isSelect;//是否可以选择

        public IconMultiGridViewAdapter(Context c)
        {
            data = new List<IconAppInfo>();
            inflater = (LayoutInflater)c.GetSystemService(Context.LayoutInflaterService);
            mContext = c;
        }

        /// <summary>
        /// 获取总量
        /// </summary>
        public override int Count => data.Count;

        /// <summary>
        /// 重写索引器
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override IconAppInfo this[int index] => data[index];

        /// <summary>
        /// The position doubles as the id, so ids follow list order and change when the list is
        /// replaced.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// 是否可以选择
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; }
        }

        /// <summary>
        /// 选中或不选中所有
        /// </summary>
        /// <param name="selection"></param>
        public void selectAll(bool selection)
        {
            for (int i = 0; i < data.Count; i++)
            {
                data[i].IsSelected = selection;
            }
            // Refreshes the grid so every bound view shows the new checkmark state.
            NotifyDataSetChanged();
        }

        /// <summary>
        /// 是否全部选择
        /// </summary>
        public bool AllSelected => data.All(x => x.IsSelected);

        /// <summary>
        /// 是否有选择的
        /// </summary>
        public bool AnySelected => data.Any(x => x.IsSelected);

        /// <summary>
        /// 获取被选择项
        /// </summary>
        public IEnumerable<IconAppInfo> Selected => data.Where(x => x.IsSelected).ToList();

        /// <summary>
        /// Replaces the whole list with files instead of appending to it, then refreshes the grid.
        /// </summary>
        public void AddAll(IEnumerable<IconAppInfo> files)
        {
            try
            {
                data.Clear();
                data.AddRange(files);
            }
            catch { throw; }
            NotifyDataSetChanged();
        }

        /// <summary>
        /// 改变被选择状态
        /// </summary>
        /// <param name="v"></param>
        /// <param name="position"></param>
        public void ChangeSelection(View v, int position)
        {
            // v must be a view returned by GetView, because its Tag is cast to ViewHolder; the
            // checkmark is set directly, so no full grid refresh is needed.
            data[position].IsSelected = !data[position].IsSelected;
            ViewHolder holder = (ViewHolder)v.Tag;
            holder.ImgQueueSelected.Selected = data[position].IsSelected;
        }

        /// <summary>
        /// 复写getview
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                // A new view has its three child views looked up once and cached in its Tag; a
                // recycled view reuses them.
                convertView = inflater.Inflate(Resource.Layout.IconMultiGridViewItem, null);

                holder = new ViewHolder();
                holder.ImgQueue = convertView.FindViewById<ImageView>(Resource.Id.imgQueue);
                holder.TxtTitle = convertView.FindViewById<TextView>(Resource.Id.txtTitle);
                holder.ImgQueueSelected = convertView.FindViewById<ImageView>(Resource.Id.imgQueueSelected);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }
            // Every bind, new or recycled, resets the visibility, icon, title and checkmark, since
            // a recycled view still shows its previous entry.
            holder.ImgQueueSelected.Visibility = isSelect ? ViewStates.Visible : ViewStates.Gone;

            // Rewritten on every bind so the icon view's Tag matches the entry it currently shows.
            holder.ImgQueue.Tag = position;
            holder.ImgQueue.SetImageDrawable(data[position].AppIcon);
            holder.TxtTitle.Text = data[position].DisplayName;

            try
            {
                holder.ImgQueueSelected.Selected = data[position].IsSelected;
            }
            catch
            {
                throw;
            }
            return convertView;
        }

        public void Clear()
        {
            data.Clear();
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public ImageView ImgQueue { get; set; }
            public TextView TxtTitle { get; set; }
            public ImageView ImgQueueSelected { get; set; }
        }
    }
}
