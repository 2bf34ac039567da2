/*
 * Backs a multi-select grid over MultiSelectFile entries. AddAll or Clear replaces the list and
 * refreshes, selectAll sets every flag, and ChangeSelection flips one entry. Each cell caches its
 * two image views in a ViewHolder stored in the view's Tag, so recycled cells skip the lookups.
 * Thumbnails load asynchronously at 120 by 120, and the overlay image's Selected state mirrors
 * each entry's IsSelected.
 */
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.App;
using System.Collections.Generic;
using Android.Views;
using BrisaTec.Library;
using System.Linq;

namespace BrisaTec
{
	public class MultiGridViewAdapter : BaseAdapter<MultiSelectFile>
	{
		Context mContext = null;
		LayoutInflater inflater = null;
		List<MultiSelectFile> data = new List<MultiSelectFile> ();
		Dictionary<ImageView, string> imagePaths = new Dictionary<ImageView, string> ();

		public MultiGridViewAdapter (Context c)
		{
			inflater = (LayoutInflater)c.GetSystemService (Context.LayoutInflaterService);
			mContext = c;
		}
	
		public override int Count {
			get {
				return this.data.Count;
			}
		}

		public override MultiSelectFile this [int index] {
			get {
				return this.data [index];
			}
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public void selectAll(bool selection)
		{
			for (int i = 0; i < data.Count; i++) {
				data [i].IsSelected = selection;
			}

			this.NotifyDataSetChanged ();
		}

		public bool AllSelected {
			get {
				// On an empty list All yields true, so this reports true when nothing is loaded.
				return data.All (x => x.IsSelected);
			}
		}

		public bool AnySelected {
			get {
				return data.Any (x => x.IsSelected);
			}
		}

		public IEnumerable<MultiSelectFile> Selected {
			get {
				// ToList takes a snapshot, so later toggles do not change a list already returned.
				return data.Where (x => x.IsSelected).ToList ();
			}
		}

		public void AddAll (IEnumerable<MultiSelectFile> files)
		{
			try{
				// The previous entries are dropped, not merged with the new ones.
				data.Clear ();
				data.AddRange (files);
			}catch{
				throw;
			}
			this.NotifyDataSetChanged ();
		}

		public void ChangeSelection(View v, int position)
		{
			// Only this cell's overlay is updated, with no NotifyDataSetChanged. v must come from
			// GetView, since its Tag is cast to ViewHolder.
			data [position].IsSelected = !data [position].IsSelected;
			((ViewHolder)v.Tag).ImgQueueSelected.Selected = data[position].IsSelected;
		}


		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			ViewHolder viewHolder;
			if (convertView == null) {
				convertView = inflater.Inflate (Resource.Layout.MultiGridViewItem, null);
				viewHolder = new ViewHolder ();
				viewHolder.ImgQueue = convertView.FindViewById<ImageView> (Resource.Id.myGridViewItemImg);
				viewHolder.ImgQueueSelected = convertView.FindViewById<ImageView> (Resource.Id.imgQueueMultiSelected);
				viewHolder.ImgQueueSelected.Visibility = ViewStates.Visible;
				convertView.Tag = viewHolder;
			}
			else {
				viewHolder = (ViewHolder)convertView.Tag;
			}
			viewHolder.ImgQueue.Tag = position;
			DisplayImage (viewHolder.ImgQueue, data [position].FilePath);
			try {
				viewHolder.ImgQueueSelected.Selected = data [position].IsSelected;
			} catch {
				throw;
			}
			return convertView;

		}

		/// <summary>
		/// Derives from Java.Lang.Object because View.Tag only holds Java objects.
		/// </summary>
		public class ViewHolder : Java.Lang.Object
		{
			public ImageView ImgQueue{ set; get;}
			public ImageView ImgQueueSelected{ set; get;}
		}

		//异步加载图片，图片多时，不会卡,重要
		async void DisplayImage (ImageView imageView, string filePath)
		{ 
			imagePaths [imageView] = filePath;
			var result = await ImageReadHelper.LoadBitmap(filePath, 120, 120);
			// Skips the bitmap if the cell was rebound to another file while it loaded.
			if (imagePaths [imageView] == filePath)
				imageView.SetImageBitmap (result);
		}


		public void Clear(){   
			data.Clear(); 
			this.NotifyDataSetChanged();   //通知数据刷新  
		}
		
	}
}
