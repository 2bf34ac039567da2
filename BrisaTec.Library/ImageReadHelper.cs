/*
 * Loads a bitmap sized for a target box: a bounds-only decode, a sampled decode using
 * ImageHelper.calculateSampleSize, then an optional exact redraw through createScaledBitmap. With
 * "FIT" the image keeps its aspect inside the box, with "CROP" its centre is cut to the box's
 * aspect and fills it, any other non-empty value stretches the whole image to the box, and null or
 * empty returns the sampled decode as is.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Provider;
using Android.Views;
using Android.Widget;

namespace BrisaTec.Library {
    public class ImageReadHelper {
        //在android中最优的读取大型图片的方式
        public async static Task<Bitmap> LoadBitmap( string filePath, int dstWidth, int dstHeight, string scalingLogic = null ) {
            if( !File.Exists( filePath ) )
                return null;

            //这一个options为了获取图片大小的宽度和高度  
            BitmapFactory.Options options = new BitmapFactory.Options();
            //设置这个属性为true，这样就不会加载图片到内存中，但是可以获取到图片的宽度和高度  
            options.InJustDecodeBounds = true;

            // Calculate inSampleSize
            await BitmapFactory.DecodeFileAsync( filePath , options );

            //再将属性设置为false，系统开始加载图片了  
            options.InJustDecodeBounds = false;

            // Clamping the box to the source size keeps small images from being scaled up: a
            // 300x200 file requested at 800x800 gets a 300x200 box and sample size 1. Each side is
            // clamped on its own, so the box's aspect can change.
            if( options.OutWidth < dstWidth )
                dstWidth = options.OutWidth;

            if( options.OutHeight < dstHeight )
                dstHeight = options.OutHeight;

            options.InSampleSize = ImageHelper.calculateSampleSize( options.OutWidth , options.OutHeight , dstWidth , dstHeight , scalingLogic );

            //这里是真正的加载图片的代码，这样系统已经按照你设定的比例加载到图中了  
            Bitmap unscaledBitmap = await BitmapFactory.DecodeFileAsync( filePath , options );

            Bitmap scaledBitmap = unscaledBitmap;
            if( !string.IsNullOrEmpty( scalingLogic ) && unscaledBitmap != null ) {
                scaledBitmap = createScaledBitmap( unscaledBitmap , dstWidth , dstHeight , scalingLogic );
            }

            return scaledBitmap;
        }

        /// <summary>
        /// Draws srcRect of the source into dstRect of a new ARGB bitmap whose size equals dstRect;
        /// the source bitmap is left as is.
        /// </summary>
        public static Bitmap createScaledBitmap( Bitmap unscaledBitmap, int dstWidth, int dstHeight, string scalingLogic ) {
            Rect srcRect = calculateSrcRect( unscaledBitmap.Width, unscaledBitmap.Height, dstWidth, dstHeight, scalingLogic );
            Rect dstRect = calculateDstRect( unscaledBitmap.Width, unscaledBitmap.Height, dstWidth, dstHeight, scalingLogic );
            Bitmap scaledBitmap = Bitmap.CreateBitmap( dstRect.Width(), dstRect.Height(), Bitmap.Config.Argb8888 );
            Canvas canvas = new Canvas( scaledBitmap );
            canvas.DrawBitmap( unscaledBitmap, srcRect, dstRect, new Paint() );
            return scaledBitmap;
        }

        private static Rect calculateSrcRect( int srcWidth , int srcHeight , int dstWidth , int dstHeight , string scalingLogic ) {
            if( scalingLogic == "CROP" ) {
                float srcRatio = ( float ) srcWidth / ( float ) srcHeight;
                float dstRatio = ( float ) dstWidth / ( float ) dstHeight;
                if( srcRatio > dstRatio ) {
                    // Cuts a centred strip with the box's aspect: 1000x500 into 400x400 takes
                    // width 500 * 1 = 500 from left 250, giving (250,0,750,500).
                    int srcRectWidth = ( int ) ( srcHeight * dstRatio );
                    int srcRectLeft = ( srcWidth - srcRectWidth ) / 2;
                    return new Rect( srcRectLeft , 0 , srcRectLeft + srcRectWidth , srcHeight );
                } else {
                    int srcRectHeight = ( int ) ( srcWidth / dstRatio );
                    int srcRectTop = ( srcHeight - srcRectHeight ) / 2;
                    return new Rect( 0 , srcRectTop , srcWidth , srcRectTop + srcRectHeight );
                }
            } else {
                return new Rect( 0 , 0 , srcWidth , srcHeight );
            }
        }

        private static Rect calculateDstRect( int srcWidth , int srcHeight , int dstWidth , int dstHeight , string scalingLogic ) {
            if( scalingLogic == "FIT" ) {
                float srcRatio = ( float ) srcWidth / ( float ) srcHeight;
                float dstRatio = ( float ) dstWidth / ( float ) dstHeight;
                if( srcRatio > dstRatio ) {
                    // The output bitmap takes dstRect's size, so FIT results may be smaller than
                    // the box: 1000x500 into 400x400 yields 400x200 with no margins.
                    return new Rect( 0 , 0 , dstWidth , ( int ) ( dstWidth / srcRatio ) );
                } else {
                    return new Rect( 0 , 0 , ( int ) ( dstHeight * srcRatio ) , dstHeight );
                }
            } else {
                return new Rect( 0 , 0 , dstWidth , dstHeight );
            }
        }
    }
}
