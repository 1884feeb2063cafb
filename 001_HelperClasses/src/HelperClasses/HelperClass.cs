/*
 * Two Picasso transformations for event images: one crops the centred square, and the other crops
 * that square and then rounds its corners.
 */
using System;
using Android.Graphics;
using Square.Picasso;

namespace GARVILIO
{
    public class HelperClass
    {
        /// <summary>
        /// Picasso transformation: the centred square of the image, with rounded corners
        /// </summary>
        public class CropSquareRoundCornerTransformation : Java.Lang.Object, ITransformation
        {
            private int radius;

            public CropSquareRoundCornerTransformation(int _radius)
            {
                radius = _radius;
            }

            /// <summary>
            /// Picasso caches transformed images by this key, so putting the radius in it keeps the
            /// results for different radii apart.
            /// </summary>
            public string Key
            {
                get { return "rounded_corners(radius=" + radius + ")"; }
            }

            public Bitmap Transform(Bitmap source)
            {
                // The crop recycles source itself when it makes a new bitmap, as Picasso expects
                // of a transformation that returns another bitmap.
                Bitmap squared = new CropSquareTransformation().Transform(source);
                Bitmap output = Bitmap.CreateBitmap(squared.Width, squared.Height, Bitmap.Config.Argb8888);

                Paint paint = new Paint() { AntiAlias = true };
                paint.SetShader(new BitmapShader(squared, Shader.TileMode.Clamp, Shader.TileMode.Clamp));
                // The clamped shader fills the round rectangle with the square's pixels; the
                // corners outside it stay transparent in the new ARGB bitmap.
                new Canvas(output).DrawRoundRect(new RectF(0, 0, squared.Width, squared.Height), radius, radius, paint);

                squared.Recycle();
                return output;
            }
        }
    }

    /// <summary>
    /// Picasso transformation: the centred square of the image
    /// </summary>
    public class CropSquareTransformation : Java.Lang.Object, ITransformation
    {
        public string Key
        {
            get { return "square()"; }
        }

        public Bitmap Transform(Bitmap source)
        {
            int size = Math.Min(source.Width, source.Height);
            // Example: a 400×300 image gives size 300 and offsets 50 and 0, which keeps the middle
            // 300 pixels of its width.
            Bitmap result = Bitmap.CreateBitmap(source, (source.Width - size) / 2, (source.Height - size) / 2, size, size);
            // An image that is already square can come back as source itself, and that bitmap must
            // not be recycled.
            if (result != source)
            {
                source.Recycle();
            }
            return result;
        }
    }
}
