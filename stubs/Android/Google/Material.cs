// Stand-in for Google.Android.Material (Snackbar, TextInputLayout) and Google Play services (Android.Gms): no Play services on this device.
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Snackbar
{
    /// <summary>A message bar; Show records its text in ActivityStack.Messages.</summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthLong = 0;

        private readonly string _text;
        private readonly Button _action;

        private Snackbar(View parent, string text)
        {
            _text = text;
            var layout = new ViewGroup(parent.Context);
            layout.AddView(new TextView(parent.Context) { Id = ResourceTable.IdOf("id", "snackbar_text", true), Text = text });
            layout.AddView(_action = new Button(parent.Context) { Id = ResourceTable.IdOf("id", "snackbar_action", true), Visibility = ViewStates.Gone });
            View = layout;
        }

        /// <summary>The bar's layout: the text (id snackbar_text) and the action button (id snackbar_action).</summary>
        public View View { get; }

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text);

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            _action.Text = text;
            _action.Visibility = ViewStates.Visible;
            _action.Click += (s, e) => clickHandler(_action);
            return this;
        }

        public Snackbar SetActionTextColor(Color color)
        {
            _action.SetTextColor(color);
            return this;
        }

        public void Show() => ActivityStack.AddMessage(_text);
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : ViewGroup
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    /// <summary>Play services are missing here; a missing service is an error the user could resolve by installing it.</summary>
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.ServiceMissing;

        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;
    }
}

namespace Android.Gms.Common.Apis
{
    /// <summary>The app imports this namespace but calls none of its members.</summary>
    public class ApiException : Exception { }
}

namespace Android.Gms.Security
{
    /// <summary>The app imports this namespace but calls none of its members.</summary>
    public static class ProviderInstaller { }
}
