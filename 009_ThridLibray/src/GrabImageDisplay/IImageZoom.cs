/*
 * Declares a disposable contract for zooming in and out around a point, panning by pixel offsets
 * and resetting a view of an image, and for producing a reduced bitmap.
 */
using System;
using System.Drawing;

namespace ThridLibray.GrabImageDisplay
{
    interface IImageZoom : IDisposable
    {
        /// <summary>
        /// Takes the source image size together with the largest display area the view may occupy.
        /// </summary>
        void InitImageGrabRect(Int32 ImageWidth, Int32 ImageHeight, Int32 MaxDisplayRectWidth, Int32 MaxDisplayRectHeight);

        Int32 DisplayWidth
        {
            get;
        }

        Int32 DisplayHeight
        {
            get;
        }

        void ZoomIn(Point CenterPoint);

        void ZoomOut(Point CenterPoint);

        void Offset(Int32 dx, Int32 dy);

        void Reset();

        Bitmap ReduceImage(Bitmap OriBmp);
    }
}
