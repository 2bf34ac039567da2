// Stand-in for Xamarin.Android's Mono.Android: the Android.Graphics types BrisaTec calls.
// Pixels are decoded, drawn, filtered and encoded by SkiaSharp.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Sk;
        internal Bitmap(SKBitmap sk) { Sk = sk; Width = sk.Width; Height = sk.Height; }

        public enum Config { Argb8888 }
        public enum CompressFormat { Jpeg, Png }

        public int Width { get; }
        public int Height { get; }

        /// <summary>A blank (transparent) bitmap, as Android erases it.</summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var sk = new SKBitmap(new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
            sk.Erase(SKColors.Transparent);
            return new Bitmap(sk);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Sk.Resize(src.Sk.Info.WithSize(dstWidth, dstHeight), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest)));

        /// <summary>Writes PNG (quality ignored, as Android does) or JPEG (alpha dropped) to the stream.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream) =>
            Sk.Encode(stream, format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality);

        public void Recycle() => Sk.Dispose();
    }

    public struct AndroidBitmapInfo
    {
        public uint Width;
        public uint Height;
    }

    public static class BitmapExtensions
    {
        public static AndroidBitmapInfo GetBitmapInfo(this Bitmap bitmap) =>
            new AndroidBitmapInfo { Width = (uint)bitmap.Width, Height = (uint)bitmap.Height };
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        /// <summary>Decodes a PNG/JPEG/... file; null when it cannot (OutWidth/OutHeight -1) or when only the bounds are asked.
        /// InSampleSize is rounded down to a power of 2; the out sizes are the sampled ones, as Android gives them.</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            using var codec = SKCodec.Create(pathName);
            if (codec == null)
            {
                if (opts != null) opts.OutWidth = opts.OutHeight = -1;
                return null;
            }
            int s = 1;
            while (opts != null && s * 2 <= opts.InSampleSize) s *= 2;
            int n = codec.EncodedFormat == SKEncodedImageFormat.Jpeg ? Math.Min(s, 8) : 1; // libjpeg's own 1/n scaling rounds up
            int w = Math.Max(1, (codec.Info.Width + n - 1) / n / (s / n)), h = Math.Max(1, (codec.Info.Height + n - 1) / n / (s / n));
            if (opts != null)
            {
                opts.OutWidth = w;
                opts.OutHeight = h;
                if (opts.InJustDecodeBounds) return null;
            }
            var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            var full = SKBitmap.Decode(codec, info);
            if (full == null || s == 1) return full == null ? null : new Bitmap(full);
            using (full) return new Bitmap(full.Resize(info.WithSize(w, h), new SKSamplingOptions(SKFilterMode.Linear)));
        }

        public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts) => Task.Run(() => DecodeFile(pathName, opts));
    }

    public class Canvas : Java.Lang.Object
    {
        readonly SKCanvas sk;
        public Canvas(Bitmap bitmap) { sk = new SKCanvas(bitmap.Sk); }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) =>
            Draw(bitmap, SKMatrix.CreateTranslation(left, top), SKRect.Create(bitmap.Width, bitmap.Height), SKRect.Create(bitmap.Width, bitmap.Height), paint);

        /// <summary>
        /// A null src throws here; Android takes a null src to mean the whole bitmap.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) => Draw(bitmap, SKMatrix.Identity, src.Sk, dst.Sk, paint);

        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) =>
            Draw(bitmap, matrix.Sk, SKRect.Create(bitmap.Width, bitmap.Height), SKRect.Create(bitmap.Width, bitmap.Height), paint);

        void Draw(Bitmap bitmap, SKMatrix matrix, SKRect src, SKRect dst, Paint paint)
        {
            using var image = SKImage.FromBitmap(bitmap.Sk);
            // Only the paint's colour filter is used here, and sampling is always linear; Android
            // also applies the paint's alpha, antialias and filter-bitmap settings.
            using var p = new SKPaint { ColorFilter = paint?.ColorFilter?.Sk };
            sk.Save();
            sk.Concat(matrix);
            sk.DrawImage(image, src, dst, new SKSamplingOptions(SKFilterMode.Linear), p);
            sk.Restore();
        }
    }

    public class Paint : Java.Lang.Object
    {
        internal ColorFilter ColorFilter;
        public ColorFilter SetColorFilter(ColorFilter filter) => ColorFilter = filter;
    }

    public class ColorFilter : Java.Lang.Object
    {
        internal SKColorFilter Sk;
    }

    /// <summary>Android's 4x5 colour matrix, row-major; offsets (column 5) on a 0..255 scale.</summary>
    public class ColorMatrix : Java.Lang.Object
    {
        internal readonly float[] Values = { 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0 };

        public void Set(float[] src) => Array.Copy(src, Values, 20);

        public void SetSaturation(float sat)
        {
            float r = 0.213f * (1 - sat), g = 0.715f * (1 - sat), b = 0.072f * (1 - sat);
            Set(new[] { r + sat, g, b, 0, 0, r, g + sat, b, 0, 0, r, g, b + sat, 0, 0, 0, 0, 0, 1, 0 });
        }
    }

    public class ColorMatrixColorFilter : ColorFilter
    {
        public ColorMatrixColorFilter(ColorMatrix matrix)
        {
            var m = (float[])matrix.Values.Clone();
            for (int i = 4; i < 20; i += 5) m[i] /= 255f; // Skia takes the offsets on 0..1
            Sk = SKColorFilter.CreateColorMatrix(m);
        }
    }

    public class Matrix : Java.Lang.Object
    {
        /// <summary>
        /// This stub gives Matrix no setters, so it always stays the identity; Android's Matrix can
        /// be scaled, rotated and translated.
        /// </summary>
        internal SKMatrix Sk = SKMatrix.Identity;
    }

    public sealed class Rect : Java.Lang.Object
    {
        internal readonly SKRectI Sk;
        public Rect(int left, int top, int right, int bottom) { Sk = new SKRectI(left, top, right, bottom); }
        public int Width() => Sk.Width;
        public int Height() => Sk.Height;
    }

    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Only hex forms are accepted here; Android also accepts colour names such as "red",
            // and it throws IllegalArgumentException rather than ArgumentException. An empty
            // string throws IndexOutOfRangeException here.
            if (colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9)) throw new ArgumentException("Unknown color");
            uint v = Convert.ToUInt32(colorString.Substring(1), 16);
            return new Color((int)(colorString.Length == 7 ? v | 0xFF000000 : v));
        }

    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>What an app icon gives; ImageView only keeps it.</summary>
    public abstract class Drawable : Java.Lang.Object { }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Graphics.Bitmap bitmap) { Bitmap = bitmap; }
        public Android.Graphics.Bitmap Bitmap { get; }
    }
}
