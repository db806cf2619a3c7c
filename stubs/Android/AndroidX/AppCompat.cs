// Stand-in for AndroidX.AppCompat: AppCompatActivity with its support action bar, Toolbar, AppCompat widgets, dialogs and the drawer arrow.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>The toolbar acts as the action bar: it shows the activity's title unless it has one, its up button selects Home.</summary>
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(this, toolbar);
            if (toolbar != null && string.IsNullOrEmpty(toolbar.Title)) toolbar.Title = Title;
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        private readonly Android.App.Activity _activity;
        private readonly AndroidX.AppCompat.Widget.Toolbar _toolbar;

        internal ActionBar(Android.App.Activity activity, AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            _activity = activity;
            _toolbar = toolbar;
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            _toolbar.UpSelected = showHomeAsUp
                ? () => _activity.OnOptionsItemSelected(new Menu().Add(0, Android.Resource.Id.Home, 0, _activity.Title))
                : null;
        }
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
            protected override Android.App.AlertDialog NewDialog(Context context) => new AlertDialog(context);
            public override AlertDialog Create() => (AlertDialog)base.Create();
        }
    }

    public class AppCompatDialogFragment : DialogFragment { }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        internal Action UpSelected;

        public Toolbar(Context context) : base(context) { NavigationButton = NewNavigationButton(context); }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { NavigationButton = NewNavigationButton(context); }

        public string Title { get; set; }
        public Android.Graphics.Drawables.Drawable NavigationIcon { get; set; }

        /// <summary>The navigation (up) button: a tap raises NavigationClick, else selects Home when the action bar shows up.</summary>
        public View NavigationButton { get; }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        private View NewNavigationButton(Context context)
        {
            var button = new View(context);
            button.Click += (s, e) =>
            {
                if (NavigationClick != null) NavigationClick(this, new NavigationClickEventArgs());
                else UpSelected?.Invoke();
            };
            return button;
        }

        public class NavigationClickEventArgs : EventArgs { }
    }

    public class AppCompatEditText : Android.Widget.EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The defStyleAttr argument is ignored here, while AppCompat applies that style attribute
        /// to the view.
        /// </summary>
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatButton : Android.Widget.Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace AndroidX.AppCompat.Graphics.Drawable
{
    /// <summary>The toolbar's drawer/up arrow, 24dp high; the badge subclass draws on top of it.</summary>
    public class DrawerArrowDrawable : Android.Graphics.Drawables.Drawable
    {
        public DrawerArrowDrawable(Context context) { }
        /// <summary>
        /// The height is fixed at 24 here, while AndroidX takes the arrow's size from the theme's
        /// drawer arrow style, in pixels.
        /// </summary>
        public override int IntrinsicHeight => 24;
    }
}
