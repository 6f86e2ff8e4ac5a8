/*
 * Exposes image frames. The JPEG wrapper reads size, exposure and source region from the native
 * frame. The raw wrapper converts its 4-byte pixels to RGB32, RGB24 or grayscale arrays with a
 * chosen stride, or copies them row by row into a Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
    /// <summary>A Jpeg image frame.</summary>
    internal unsafe class FrameImage : Frame, IFrameImage
    {
        public FrameImage(cn frame) : base(frame) { }

        public override MediaCoding Type => MediaCoding.Jpeg;
        public virtual TimeSpan ExposureTime => NativeMethods.GetFrameExposure(NativeRef);
        public virtual Size Size => NativeMethods.GetFrameSize(NativeRef);
        public virtual Size SourceSize => NativeMethods.GetFrameSourceSize(NativeRef);
        public virtual Rectangle SourceRoi => NativeMethods.GetFrameSourceRoi(NativeRef);
        public virtual RectangleF SourceRoiF
        {
            // Gives the region as fractions of the source size; e.g. region (160, 120, 320, 240)
            // in a 640x480 source gives (0.25, 0.25, 0.5, 0.5). A zero source width or height
            // gives infinity or NaN, since float division does not throw.
            get { Rectangle r = SourceRoi; Size s = SourceSize; return new RectangleF((float)r.X / s.Width, (float)r.Y / s.Height, (float)r.Width / s.Width, (float)r.Height / s.Height); }
        }
    }

    /// <summary>A raw image frame: 32 bits a pixel (B, G, R, pad), rows of Size.Width * 4 bytes.</summary>
    internal class FrameImageRaw : FrameImage, IFrameImageRaw
    {
        public FrameImageRaw(cn frame) : base(frame) { }

        public override MediaCoding Type => MediaCoding.Raw;
        public virtual PixelFormat DefaultPixelFormat => PixelFormat.RGB32;

        /// <summary>The pixels converted to format, each row stride bytes apart.</summary>
        public virtual byte[] GetAsArray(PixelFormat format, ushort stride)
        {
            // Bytes per output pixel: 4, 3 or 1; any other format gives 0 and is refused below.
            int bpp = format == PixelFormat.RGB32 ? 4 : format == PixelFormat.RGB24 ? 3 : format == PixelFormat.Gray8 ? 1 : 0;
            if (bpp == 0) throw new ArgumentException("A pixel format is required.", nameof(format));
            Size size = Size;
            // The stride must hold a whole output row; e.g. width 640 in RGB24 needs at least
            // 1920. Since stride is a ushort, rows wider than 65535 bytes cannot be requested.
            if (stride < size.Width * bpp) throw new ArgumentOutOfRangeException(nameof(stride));
            byte[] src = GetAsArray(), dst = new byte[stride * size.Height];
            for (int y = 0; y < size.Height; y++)
                for (int x = 0; x < size.Width; x++)
                {
                    // The source index assumes 4 bytes a pixel with no gap between rows, while the
                    // output index steps by stride; e.g. x = 2, y = 1, width 640 gives i = 2568.
                    int i = (y * size.Width + x) * 4, o = y * stride + x * bpp;
                    // Gray weights B, G and R by 29, 150 and 77, which sum to 256, so the shift by
                    // 8 keeps the result within 0 to 255; e.g. white gives 255. Other formats copy
                    // the three colour bytes, so a fourth RGB32 byte stays 0.
                    if (bpp == 1) dst[o] = (byte)((src[i] * 29 + src[i + 1] * 150 + src[i + 2] * 77) >> 8);
                    else Buffer.BlockCopy(src, i, dst, o, 3);
                }
            return dst;
        }

        public virtual System.IO.Stream GetAsStream(PixelFormat format, ushort stride) => new MemoryStream(GetAsArray(format, stride), false);

        public virtual Bitmap GetBitmap()
        {
            Size size = Size;
            var bmp = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            BitmapData bits = bmp.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.WriteOnly, bmp.PixelFormat);
            byte[] src = GetAsArray();
            // Each row goes to the bitmap's own stride, which may differ from Width * 4; a source
            // shorter than Width * Height * 4 bytes makes Marshal.Copy throw.
            for (int y = 0; y < size.Height; y++) Marshal.Copy(src, y * size.Width * 4, bits.Scan0 + y * bits.Stride, size.Width * 4);
            bmp.UnlockBits(bits);
            return bmp;
        }
    }
}
