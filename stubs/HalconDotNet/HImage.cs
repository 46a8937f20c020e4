// Stand-in for the HALCON .NET image class (halcondotnet): an 8-bit, one-channel image that
// GenImage1 fills with a copy of the pixels it is given.
using System;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    public class HImage
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public byte[] Pixels { get; private set; }

        public void GenImage1(string type, int width, int height, IntPtr pixelPointer)
        {
            if (type != "byte")
            {
                throw new ArgumentException("Only \"byte\" images are stood in for.", "type");
            }
            byte[] pixels = new byte[width * height];
            Marshal.Copy(pixelPointer, pixels, 0, pixels.Length);
            Width = width;
            Height = height;
            Pixels = pixels;
        }
    }
}
