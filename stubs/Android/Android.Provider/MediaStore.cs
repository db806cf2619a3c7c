// Stand-in for Xamarin.Android's Android.Provider.MediaStore: the camera intent's action and its output extra.
namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}
