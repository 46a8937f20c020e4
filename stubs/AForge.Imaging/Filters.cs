// Stand-in for the AForge.Imaging library: only the filters that 007_CameraShow uses. The Sobel
// edge detector is a real 3x3 Sobel filter working in place on 8-bit grey and 24/32-bit colour
// bitmaps.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace AForge.Imaging
{
    /// <summary>Thrown when a filter is handed a pixel format it does not work on.</summary>
    public class ImageFormatNotSupportedException : ArgumentException
    {
        public ImageFormatNotSupportedException(PixelFormat format)
            : base("Pixel format " + format + " is not supported by the filter.")
        {
        }
    }
}

namespace AForge.Imaging.Filters
{
    /// <summary>Gaussian blur filter; CameraShow only creates it.</summary>
    public class GaussianBlur
    {
    }

    /// <summary>
    /// Sobel edge detector: each inner pixel becomes min(255, |Gx| + |Gy|) of the 3x3 Sobel
    /// gradients of the grey levels around it; border pixels become 0. Colour pixels use their
    /// luminance and get the edge value in all three channels.
    /// </summary>
    public class SobelEdgeDetector
    {
        public void ApplyInPlace(Bitmap image)
        {
            int bytesPerPixel;
            switch (image.PixelFormat)
            {
                case PixelFormat.Format8bppIndexed: bytesPerPixel = 1; break;
                case PixelFormat.Format24bppRgb: bytesPerPixel = 3; break;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb: bytesPerPixel = 4; break;
                default: throw new AForge.Imaging.ImageFormatNotSupportedException(image.PixelFormat);
            }
            int width = image.Width, height = image.Height;
            BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, image.PixelFormat);
            try
            {
                byte[] pixels = new byte[data.Stride * height];
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                int[] grey = new int[width * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int i = y * data.Stride + x * bytesPerPixel;
                        grey[y * width + x] = bytesPerPixel == 1 ? pixels[i] : (pixels[i + 2] * 299 + pixels[i + 1] * 587 + pixels[i] * 114) / 1000;
                    }
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int edge = 0;
                        if (x > 0 && y > 0 && x < width - 1 && y < height - 1)
                        {
                            int k = y * width + x;
                            int gx = grey[k - width + 1] + 2 * grey[k + 1] + grey[k + width + 1] - grey[k - width - 1] - 2 * grey[k - 1] - grey[k + width - 1];
                            int gy = grey[k + width - 1] + 2 * grey[k + width] + grey[k + width + 1] - grey[k - width - 1] - 2 * grey[k - width] - grey[k - width + 1];
                            edge = Math.Min(255, Math.Abs(gx) + Math.Abs(gy));
                        }
                        int i = y * data.Stride + x * bytesPerPixel;
                        for (int c = 0; c < Math.Min(bytesPerPixel, 3); c++)
                            pixels[i + c] = (byte)edge;
                    }
                System.Runtime.InteropServices.Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            }
            finally
            {
                image.UnlockBits(data);
            }
        }
    }
}
