using System;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        ///©<summary>The image of a received frame.</summary>
        public interface IFrame
        {
            byte[] Buffer { get; }
            uint Width { get; }
            uint Height { get; }
        }
    }
}
