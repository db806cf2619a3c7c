/*
 * Shrinks encoded image bytes into a JPEG thumbnail whose wider side fits the given size, keeping
 * the aspect ratio.
 */
using Android.Graphics;
using System.IO;

namespace Cylario.Utilities
{
    class Thumbnail
    {
        public static byte[] ResizeImageAndroid(byte[] imageData, float width, float height, int quality)
        {
            // Load the bitmap 
            using Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

            float newHeight,newWidth;
            float originalWidth = originalImage.Width;
            float originalHeight = originalImage.Height;
            float scaleFactor = 0;

            // The wider side picks the scale factor, and a square image uses height: a 4000x3000
            // image with width 200 gives a factor of 0.05 and a 200x150 result.
            if (originalWidth>originalHeight)
            {
                scaleFactor= width / originalWidth;
            }
            else
            {
                scaleFactor = height / originalHeight;
            }
            newHeight = originalHeight * scaleFactor;
            newWidth = originalWidth * scaleFactor;

            using Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)newWidth, (int)newHeight, false);
            using (MemoryStream ms = new MemoryStream())
            {
                // JPEG quality runs from 0 to 100, and both bitmaps are disposed when the method
                // returns.
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, quality, ms);
                return ms.ToArray();
            }
        }

    }
}
