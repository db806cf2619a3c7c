// Stand-in for Xamarin.Android's Android.Widget and Android.Webkit views: text, edit fields, buttons, images, progress, web view.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        private ICharSequence _text = new Java.Lang.String("");
        private readonly List<ITextWatcher> _watchers = new();
        private IMovementMethod _movementMethod;
        private IInputFilter[] _filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is not XmlAttributeSet a) return;
            var textId = a.Reference("text");
            // Only the text and hint attributes are read here; Android's TextView also reads many
            // others, such as text color and size.
            _text = textId != 0 ? context.Resources.GetTextFormatted(textId) : new Java.Lang.String(a["text"] ?? "");
            var hintId = a.Reference("hint");
            Hint = hintId != 0 ? context.Resources.GetString(hintId) : a["hint"];
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Text
        {
            get => _text.ToString();
            set => TextFormatted = new Java.Lang.String(value);
        }

        /// <summary>Setting the text tells the watchers before, while and after it changes.</summary>
        public ICharSequence TextFormatted
        {
            get => _text;
            set
            {
                var old = _text;
                value ??= new Java.Lang.String("");
                if (_movementMethod != null && value is not SpannableString) value = new SpannableString(value);
                foreach (var w in _watchers.ToArray()) w.BeforeTextChanged(old, 0, old.Length(), value.Length());
                _text = value;
                foreach (var w in _watchers.ToArray()) w.OnTextChanged(value, 0, old.Length(), value.Length());
                var editable = value as IEditable ?? new SpannableString(value);
                foreach (var w in _watchers.ToArray()) w.AfterTextChanged(editable);
            }
        }

        public string Hint { get; set; }
        public Color TextColor { get; private set; } = Color.Black;

        /// <summary>A link movement method makes the text spannable, as Android does.</summary>
        public IMovementMethod MovementMethod
        {
            get => _movementMethod;
            set
            {
                _movementMethod = value;
                if (value != null && _text is not SpannableString) _text = new SpannableString(_text);
            }
        }

        public void SetTextColor(Color color) => TextColor = color;
        public IInputFilter[] GetFilters() => _filters;
        /// <summary>
        /// The filters are only stored, and setting the text here never runs them, while Android's
        /// TextView passes set text through them. A null array becomes empty here, where Android
        /// throws IllegalArgumentException.
        /// </summary>
        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];

        public virtual void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);

        /// <summary>Like Xamarin's event: each handler is a text watcher added through AddTextChangedListener.</summary>
        public event EventHandler<TextChangedEventArgs> TextChanged
        {
            add => AddTextChangedListener(new EventWatcher(this, value));
            remove
            {
                var w = _watchers.OfType<EventWatcher>().FirstOrDefault(e => e.Handler == value);
                if (w != null) RemoveTextChangedListener(w);
            }
        }

        private sealed class EventWatcher : Java.Lang.Object, ITextWatcher
        {
            private readonly TextView _view;
            public readonly EventHandler<TextChangedEventArgs> Handler;
            public EventWatcher(TextView view, EventHandler<TextChangedEventArgs> handler) { _view = view; Handler = handler; }
            public void AfterTextChanged(IEditable s) { }
            public void BeforeTextChanged(ICharSequence s, int start, int count, int after) { }
            public void OnTextChanged(ICharSequence s, int start, int before, int count) =>
                Handler(_view, new TextChangedEventArgs(s.ToString()));
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is XmlAttributeSet a && a.Reference("src") != 0) SetImageResource(a.Reference("src"));
        }

        /// <summary>What the view shows; its ToString names the picture (resource, file) and size.</summary>
        public Drawable Drawable { get; private set; }

        /// <summary>A drawable resource; 0 clears the picture.</summary>
        public void SetImageResource(int resId) => Drawable = resId == 0 ? null : Drawable.FromResource(resId);
        public void SetImageBitmap(Bitmap bitmap) => Drawable = bitmap == null ? null : new BitmapDrawable(bitmap);
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Webkit
{
    public class WebView : View
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The page last loaded (HTML or text).</summary>
        public string Data { get; private set; }

        /// <summary>
        /// Only the data is kept. The base URL, MIME type, encoding and history URL are ignored and
        /// nothing is rendered, unlike Android's WebView, which loads and displays the page.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Data = data;
    }
}

namespace Android.Views.InputMethods
{
    public interface IInputConnection { }

    [Flags]
    public enum ImeFlags { NoEnterAction = 0x40000000 }

    public class EditorInfo : Java.Lang.Object
    {
        public ImeFlags ImeOptions { get; set; }
    }
}
