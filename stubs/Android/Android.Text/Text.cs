// Stand-in for Xamarin.Android's Android.Text (watchers, spans, filters, text paint), Android.Text.Style.URLSpan and Android.Text.Method.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Java.Lang;

namespace Android.Text
{
    public interface INoCopySpan { }

    public interface IEditable : ICharSequence { }

    public interface IInputFilter { }

    public interface ITextWatcher : INoCopySpan
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text) { Text = text; }

        public IEnumerable<char> Text { get; }
    }

    public class TextPaint : Paint
    {
        public bool UnderlineText { get; set; }
    }

    /// <summary>Text with spans over ranges; also the editable text an edit field hands its watchers.</summary>
    public class SpannableString : Java.Lang.Object, IEditable
    {
        private readonly string _text;
        private readonly List<(Java.Lang.Object Span, int Start, int End)> _spans = new();

        public SpannableString(string text) { _text = text ?? ""; }

        internal SpannableString(ICharSequence source) : this(source?.ToString())
        {
            if (source is SpannableString s) _spans.AddRange(s._spans);
        }

        public int Length() => _text.Length;
        public override string ToString() => _text;

        /// <summary>
        /// The flags are ignored and the range is not checked here; Android uses the flags for how
        /// the span grows at its ends and throws for a range outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, int flags)
        {
            RemoveSpan(what);
            _spans.Add((what, start, end));
        }

        public void RemoveSpan(Java.Lang.Object what) => _spans.RemoveAll(s => s.Span == what);

        /// <summary>The spans of that class overlapping start..end.</summary>
        public Java.Lang.Object[] GetSpans(int start, int end, Class type) =>
            _spans.Where(s => type.Type.IsInstanceOfType(s.Span) && s.Start <= end && s.End >= start).Select(s => s.Span).ToArray();

        public int GetSpanStart(Java.Lang.Object what) => _spans.Where(s => s.Span == what).Select(s => s.Start).DefaultIfEmpty(-1).First();
        public int GetSpanEnd(Java.Lang.Object what) => _spans.Where(s => s.Span == what).Select(s => s.End).DefaultIfEmpty(-1).First();
    }
}

namespace Android.Text.Style
{
    public class URLSpan : Java.Lang.Object
    {
        public URLSpan(string url) { URL = url; }
        public string URL { get; }

        /// <summary>A link is drawn underlined in the link colour.</summary>
        public virtual void UpdateDrawState(TextPaint ds) => ds.UnderlineText = true;
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Text.Format
{
    /// <summary>The app imports this namespace but calls none of its members.</summary>
    public static class DateFormat { }
}
