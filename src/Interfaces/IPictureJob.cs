/*
 * Implementers prepare for an image capture described by a PictureChangeJob.
 */
using IXRIVAN.Classes;

namespace IXRIVAN.Interfaces
{
    internal interface IPictureJob
    {
        void PrepareForImageCapture(PictureChangeJob job);
    }
}
