// Stand-in for Xamarin.Android's Android.Resource: the framework resource ids the app uses (android.R).
namespace Android
{
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
        }

        public sealed class String
        {
            public const int Ok = 17039370;
        }

        public sealed class Drawable
        {
            public const int IcDialogInfo = 17301659;
        }
    }
}
