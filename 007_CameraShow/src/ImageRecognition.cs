/*
 * Turns a WPF WriteableBitmap into a GDI+ bitmap and runs AForge's Sobel edge detector on it in
 * place, returning the edge image. The conversion goes through an in-memory BMP encoding, because
 * the two bitmap types share no pixel buffer.
 */
using AForge.Imaging;
using AForge.Imaging.Filters;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace CameraShow
{
    class ImageRecognition
    {
        public System.Drawing.Bitmap compMannHildreth(WriteableBitmap input)
        {
            System.Drawing.Bitmap a = BitmapFromWriteableBitmap(input);
            GaussianBlur filt = new GaussianBlur();
            SobelEdgeDetector sobel = new SobelEdgeDetector();
            sobel.ApplyInPlace(a);
            
            return a;
        }

        /// <summary>
        /// Encodes the WPF bitmap as a single BMP frame, then decodes those bytes into a GDI+
        /// bitmap.
        /// </summary>
        private System.Drawing.Bitmap BitmapFromWriteableBitmap(WriteableBitmap writeBmp)
        {
            System.Drawing.Bitmap bmp;
            using (System.IO.MemoryStream outStream = new System.IO.MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(writeBmp));
                enc.Save(outStream);
                // GDI+ reads from its stream as long as the bitmap lives, so it gets one that is
                // not disposed.
                bmp = new System.Drawing.Bitmap(new System.IO.MemoryStream(outStream.ToArray()));
            }
            return bmp;
        }
    }
}
