// Stand-in for Bumptech.Glide: loads a picture file into an ImageView (decoded with the SkiaSharp-backed BitmapFactory).
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Bumptech.Glide
{
    public static class Glide
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(Java.IO.File file) => new RequestBuilder(file.AbsolutePath);

        /// <summary>Ends the view's load (loads finish at once here, so none is pending) and leaves the view empty.</summary>
        public void Clear(ImageView view) => view.SetImageBitmap(null);
    }

    public class RequestBuilder : Java.Lang.Object
    {
        private readonly string _path;
        internal RequestBuilder(string path) { _path = path; }

        /// <summary>Shows the picture; a missing or broken file leaves the view empty.</summary>
        public void Into(ImageView view) => view.SetImageBitmap(BitmapFactory.DecodeFile(_path));
    }
}
