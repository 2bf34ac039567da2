/*
 * Resizes and recolours image files with Android's Bitmap, Canvas and ColorMatrix APIs, writing
 * each result back to disk. decodeFile reads only the image bounds first, then decodes a reduced
 * copy using calculateSampleSize, which ImageReadHelper also calls. The resize methods draw onto a
 * new ARGB bitmap of exactly the target size and save PNG at quality 100 when the target name ends
 * in "png" in any case, otherwise JPEG at 95; the colour methods always write PNG.
 */
using System;
using System.IO;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;

namespace BrisaTec.Library {
    public class ImageHelper {
        /// <summary>
        /// Returns null when the file is missing; the first decode only fills OutWidth and
        /// OutHeight, the second loads pixels at the computed sample size.
        /// </summary>
        private static Bitmap decodeFile( string pathName, int dstWidth, int dstHeight, string scalingLogic ) {
            if( !File.Exists( pathName ) )
                return null;
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile( pathName, options );
            options.InJustDecodeBounds = false;
            options.InSampleSize = calculateSampleSize( options.OutWidth, options.OutHeight,
                dstWidth, dstHeight, scalingLogic );

            return BitmapFactory.DecodeFile( pathName, options );
        }

        /// <summary>
        /// Picks an integer sample size from one side: for "FIT", null or empty it divides the side
        /// that is relatively longer, for any other value the other side. Example: 4000x3000 into
        /// 800x800 gives 4000/800 = 5 for FIT and 3000/800 = 3 otherwise; BitmapFactory rounds down
        /// to a power of two, so these decode at 1/4 and 1/2 size. Results of 0 or 1 mean full
        /// size.
        /// </summary>
        public static int calculateSampleSize( int srcWidth, int srcHeight, int dstWidth, int dstHeight, string scalingLogic ) {
            if( string.IsNullOrEmpty( scalingLogic ) || scalingLogic == "FIT" ) {
                float srcRatio = ( float ) srcWidth / ( float ) srcHeight;
                float dstRatio = ( float ) dstWidth / ( float ) dstHeight;
                if( srcRatio > dstRatio ) {
                    return srcWidth / dstWidth;
                } else {
                    return srcHeight / dstHeight;
                }
            } else {
                float srcRatio = ( float ) srcWidth / ( float ) srcHeight;
                float dstRatio = ( float ) dstWidth / ( float ) dstHeight;
                if( srcRatio > dstRatio ) {
                    return srcHeight / dstHeight;
                } else {
                    return srcWidth / dstWidth;
                }
            }
        }

        /// <summary>
        /// Letterboxes the image into a canvas of exactly targetWidth by targetHeight: an image
        /// larger than the target on either side is scaled to fit and centred on the other axis, a
        /// smaller one is centred unscaled.
        /// </summary>
        public static void resizeImage( string sourceFile, string targetFile, int targetWidth, int targetHeight ) {
            using( Bitmap srcObj = decodeFile( sourceFile, targetWidth, targetHeight, "FIT" ) ) {
                if( srcObj != null ) {
                    int sourceWidth = ( int ) srcObj.GetBitmapInfo().Width;
                    int sourceHeight = ( int ) srcObj.GetBitmapInfo().Height;

                    string strFolder = System.IO.Path.GetDirectoryName( targetFile );
                    if( !Directory.Exists( strFolder ) ) {
                        Directory.CreateDirectory( strFolder );
                    }

                    int newWidth = 0, newHeight = 0, top = 0, left = 0;
                    bool isNewSize = false;
                    float widthRatio = ( float ) sourceWidth / ( float ) targetWidth;
                    float heightRatio = ( float ) sourceHeight / ( float ) targetHeight;

                    if( sourceWidth > targetWidth || sourceHeight > targetHeight ) {
                        isNewSize = true;
                        // Ratios are decoded size over target size; the larger marks the limiting
                        // side. Example: 1000x500 into 400x400 gives 2.5 and 1.25, so width
                        // limits: newWidth 400, newHeight round(500/2.5) = 200, top (400-200)/2 =
                        // 100.
                        if( widthRatio > heightRatio ) {
                            newHeight = ( int ) ( widthRatio >= 1 ? Math.Round( sourceHeight / widthRatio ) : Math.Round( sourceHeight * widthRatio ) );
                            newWidth = ( int ) ( widthRatio >= 1 ? Math.Round( sourceWidth / widthRatio ) : Math.Round( sourceWidth * widthRatio ) );
                            top = ( targetHeight - newHeight ) / 2;
                        } else if( widthRatio < heightRatio ) {
                            newWidth = ( int ) ( heightRatio >= 1 ? Math.Round( sourceWidth / heightRatio ) : Math.Round( sourceWidth * heightRatio ) );
                            newHeight = ( int ) ( heightRatio >= 1 ? Math.Round( sourceHeight / heightRatio ) : Math.Round( sourceHeight * heightRatio ) );
                            left = ( targetWidth - newWidth ) / 2;
                        } else {
                            // Equal ratios mean the same aspect ratio, so the image fills the
                            // target with no margin.
                            newHeight = targetHeight;
                            newWidth = targetWidth;
                            left = 0;
                            top = 0;
                        }
                    } else if( targetWidth == sourceWidth && targetHeight == sourceHeight ) {
                        newWidth = sourceWidth;
                        newHeight = sourceHeight;
                        top = 0;
                        left = 0;
                    } else {
                        // Both sides already fit: 200x100 in 400x400 is drawn unscaled at left
                        // 100, top 150.
                        newWidth = sourceWidth;
                        newHeight = sourceHeight;
                        top = ( targetHeight - newHeight ) / 2;
                        left = ( targetWidth - newWidth ) / 2;
                    }

                    Bitmap newObj;
                    // Without scaling newObj is srcObj itself, not a copy.
                    if( isNewSize ) {
                        newObj = Bitmap.CreateScaledBitmap( srcObj, newWidth, newHeight, true );
                    } else {
                        newObj = srcObj;
                    }

                    // A fresh ARGB_8888 bitmap starts fully transparent, so the margins around the
                    // drawn image stay transparent in PNG output.
                    Bitmap targetObj = Bitmap.CreateBitmap( targetWidth, targetHeight, Bitmap.Config.Argb8888 );
                    Canvas canvas = new Canvas( targetObj );
                    canvas.DrawBitmap( newObj, left, top, null );

                    if( System.IO.File.Exists( targetFile ) )
                        System.IO.File.Delete( targetFile );

                    using( Stream destFile = System.IO.File.Create( targetFile ) ) {
                        if( targetFile.ToLower().EndsWith( "png" ) )
                            targetObj.Compress( Bitmap.CompressFormat.Png , 100 , destFile );
                        else
                            targetObj.Compress( Bitmap.CompressFormat.Jpeg , 95 , destFile );
                    }

                    targetObj.Recycle();
                    newObj.Recycle();
                    srcObj.Recycle();
                }
            }
        }

        /// <summary>
        /// Stretches the image to exactly the target size with no margins; a target side of 0 is
        /// derived from the given source size to keep its aspect: source 1200x800 with targetWidth
        /// 300 and targetHeight 0 gives ratio 4 and targetHeight 200. The source size comes from
        /// the arguments, not from the file.
        /// </summary>
        public static void resizeImage( string sourceFile, string targetFile, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight ) {
            float srcRatio;
            if( targetHeight == 0 ) {
                srcRatio = ( float ) sourceWidth / ( float ) targetWidth;
                targetHeight = ( int ) Math.Round( sourceHeight / srcRatio );
            } else if( targetWidth == 0 ) {
                srcRatio = ( float ) sourceHeight / ( float ) targetHeight;
                targetWidth = ( int ) Math.Round( sourceWidth / srcRatio );
            }

            using( Bitmap srcObj = decodeFile( sourceFile, targetWidth, targetHeight, "FIT" ) ) {
                Bitmap targetObj = Bitmap.CreateBitmap( targetWidth, targetHeight, Bitmap.Config.Argb8888 );
                Canvas canvas = new Canvas( targetObj );
                canvas.DrawBitmap( Bitmap.CreateScaledBitmap( srcObj, targetWidth, targetHeight, true ), 0, 0, null );

                if( System.IO.File.Exists( targetFile ) )
                    File.Delete( targetFile );

                string strFolder = System.IO.Path.GetDirectoryName( targetFile );
                if( !Directory.Exists( strFolder ) ) {
                    Directory.CreateDirectory( strFolder );
                }
                using( Stream destFile = System.IO.File.Create( targetFile ) ) {
                    if( targetFile.ToLower().EndsWith( "png" ) )
                        targetObj.Compress( Bitmap.CompressFormat.Png , 100 , destFile );
                    else
                        targetObj.Compress( Bitmap.CompressFormat.Jpeg , 95 , destFile );
                }

                targetObj.Recycle();
                srcObj.Recycle();
            }
        }

        /// <summary>
        /// Reads only the image bounds, without loading pixels; a missing file yields 0 by 0.
        /// </summary>
        public static void calculateImageSize( string filePath, ref int width, ref int height ) {
            try {
                if( System.IO.File.Exists( filePath ) ) {
                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InJustDecodeBounds = true;
                    BitmapFactory.DecodeFile( filePath, options );
                    width = options.OutWidth;
                    height = options.OutHeight;
                    options.InJustDecodeBounds = false;
                } else {
                    width = 0;
                    height = 0;
                }
            } catch {
                throw;
            }
        }

        /// <summary>
        /// Writes a greyscale PNG, since saturation 0 removes all colour. Passing the image's own
        /// size to decodeFile makes the sample size 1, so it decodes at full resolution and the
        /// output matches the source size.
        /// </summary>
        public static void transparentImage( string sourceFile, string targetFile ) {
            int width = 0, height = 0;
            calculateImageSize( sourceFile, ref width, ref height );
            Bitmap imgObj = decodeFile( sourceFile, width, height, "FIT" );
            Paint paint = new Paint();

            Bitmap bitmap = Bitmap.CreateBitmap( width, height, Bitmap.Config.Argb8888 );
            Canvas canvas = new Canvas( bitmap );

            ColorMatrix cm = new ColorMatrix();
            cm.SetSaturation( 0 );
            ColorMatrixColorFilter filter = new ColorMatrixColorFilter( cm );
            paint.SetColorFilter( filter );
            canvas.DrawBitmap( imgObj, 0, 0, paint );

            using( Stream destFile = System.IO.File.Create( targetFile ) ) {
                bitmap.Compress( Bitmap.CompressFormat.Png , 100 , destFile );
            }
            imgObj.Recycle();
        }

        /// <summary>
        /// Same flow as the greyscale copy with a chosen saturation: 0 is grey, 1 leaves colours
        /// unchanged and values above 1 strengthen them; the identity Matrix draws the image at the
        /// origin unscaled.
        /// </summary>
        public static void saturationImage( string sourceFile, string targetFile, float saturation ) {
            int width = 0, height = 0;
            calculateImageSize( sourceFile, ref width, ref height );
            Bitmap imgObj = decodeFile( sourceFile, width, height, "FIT" );

            ColorMatrix cm = new ColorMatrix();
            cm.SetSaturation( saturation );
            Paint paint = new Paint();
            paint.SetColorFilter( new ColorMatrixColorFilter( cm ) );

            Matrix oMatrix = new Matrix();

            Bitmap bitmap = Bitmap.CreateBitmap( width, height, Bitmap.Config.Argb8888 );
            Canvas canvas = new Canvas( bitmap );
            canvas.DrawBitmap( imgObj, oMatrix, paint );

            using( Stream destFile = System.IO.File.Create( targetFile ) ) {
                bitmap.Compress( Bitmap.CompressFormat.Png , 100 , destFile );
            }
            imgObj.Recycle();
            bitmap.Recycle();
        }

        //亮度 对比度
        public static void contrastImage( string sourceFile, string targetFile, float brightness, float contrast = 2 ) {
            int width = 0, height = 0;
            calculateImageSize( sourceFile, ref width, ref height );
            Bitmap imgObj = decodeFile( sourceFile, width, height, "FIT" );

            ColorMatrix cm = new ColorMatrix();
            // Row by row this gives R' = contrast times R plus brightness, likewise for G and B,
            // with results clamped to 0–255; alpha is multiplied by contrast with no offset. With
            // the default contrast 2 and brightness 10, red 100 becomes 210 and red 200 becomes
            // 255.
            cm.Set( new float[] { 
                contrast, 0,0,0, brightness,
                0, contrast ,0,0,brightness,
                0, 0, contrast ,0, brightness, 
                0, 0,0, contrast, 0
            } );
            Paint paint = new Paint();
            paint.SetColorFilter( new ColorMatrixColorFilter( cm ) );

            Matrix oMatrix = new Matrix();

            Bitmap bitmap = Bitmap.CreateBitmap( width, height, Bitmap.Config.Argb8888 );
            Canvas canvas = new Canvas( bitmap );
            canvas.DrawBitmap( imgObj, oMatrix, paint );

            using( Stream destFile = System.IO.File.Create( targetFile ) ) {
                bitmap.Compress( Bitmap.CompressFormat.Png , 100 , destFile );
            }
            imgObj.Recycle();
            bitmap.Recycle();
        }
    }
}
