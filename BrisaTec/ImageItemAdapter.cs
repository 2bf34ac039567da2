/*
 * Feeds a grid with one cell per myFileInfo. Each cell inflates the given item layout, shows the
 * entry's Name as its label, takes the entry's Tag on its image view, and loads the bitmap from
 * the entry's Path asynchronously at the width and height given to the constructor. Positions
 * double as item ids. Because grid cells are recycled, DisplayImage records which path each
 * ImageView last asked for and drops any bitmap that arrives after the view was rebound to another
 * entry.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using BrisaTec.Library;
using System.Collections.Generic;

namespace BrisaTec
{
    public class ImageItemAdapter : BaseAdapter<myFileInfo>
    {
        Activity _CurrentContext;
        int _gridViewItem;
        List<myFileInfo> _lstMyFileInfo;

		private int _imageWidth;
		private int _imageHeight;
		/// <summary>
		/// Holds the latest requested path per ImageView; an entry is overwritten each time a
		/// recycled view is rebound.
		/// </summary>
		private Dictionary<ImageView, string> _imagePaths = new Dictionary<ImageView, string>();

		public ImageItemAdapter(Activity currentContext, int gridViewItem, List<myFileInfo> lstMyFileInfo, int imageWidth, int imageHeight)
        {
            _CurrentContext=currentContext;
            _gridViewItem=gridViewItem;
            _lstMyFileInfo=lstMyFileInfo;

			_imageWidth = imageWidth;
			_imageHeight = imageHeight;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            myFileInfo ci = _lstMyFileInfo[position];   

            if (convertView == null)  //android官方有说明：convertView是从Adapter中的方法getView中的参数得到，它指老的View。  
                                      //我们以前可能会写过getView方法。写过的同学们可能都知道，里面会传入参数convertView和parent两个。  
                                      //我们一般还会先对View做非空判断，如果是空的话，在inflater一个xml，一旦不为空的话就不会执行那段语句，  
                                      //用来增加速度   
            {
                convertView = _CurrentContext.LayoutInflater.Inflate(_gridViewItem, null);
            }

            TextView myGridViewItemLable = convertView.FindViewById<TextView>(Resource.Id.myGridViewItemLable);
            myGridViewItemLable.Text = ci.Name;

            ImageView myGridViewItemImg = convertView.FindViewById<ImageView>(Resource.Id.myGridViewItemImg);
            // The fragments' click handlers read this Tag back with ToString to build the icon
            // file name they overwrite.
            myGridViewItemImg.Tag = ci.Tag;   //保存文件路径到控件的tag属性  
                                               
			DisplayImage (myGridViewItemImg, ci.Path);
            return convertView;
        }

        public override int Count
        {
            get { 
                if (_lstMyFileInfo != null)
                {
                    return _lstMyFileInfo.Count;
                }
                return -1;
            }
        }

        public override myFileInfo this[int position]
        {
            get { if (_lstMyFileInfo != null){
                    return _lstMyFileInfo[position];
                }
                return null;
            }
        }    

		//异步加载图片，图片多时，不会卡,重要
		async void DisplayImage (ImageView imageView, string filePath)
        { 
			_imagePaths[imageView] = filePath;
			var result = await ImageReadHelper.LoadBitmap(filePath, _imageWidth, _imageHeight);
			// After the await the view may already show another position. For example, a view
			// asked for a.png and was then reused for b.png, so when a.png finishes the stored
			// path is b.png and the stale bitmap is discarded.
			if (_imagePaths[imageView] == filePath)
				imageView.SetImageBitmap (result);
		}


    }
}
