/*
 * Draws a link span without an underline. RemoveUnderlines swaps each URLSpan in a SpannableString
 * for this type over the same range and URL, so links stay clickable but lose the underline.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace Cylario.Utilities
{
    class UrlSpanNoUnderline : URLSpan
    {
        public UrlSpanNoUnderline(string url) : base(url)
        {
        
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            base.UpdateDrawState(ds);
            ds.UnderlineText = false;

        }

        public static void RemoveUnderlines(SpannableString spannableString)
        {
            var spans = spannableString.GetSpans(0, spannableString.Length(), Java.Lang.Class.FromType(typeof(URLSpan)));
            foreach (var s in spans)
            {
                var span = (URLSpan)s;
                var start = spannableString.GetSpanStart(span);
                var end = spannableString.GetSpanEnd(span);
                spannableString.RemoveSpan(span);
                // The new span is itself a URLSpan, and flags 0 are used instead of the old span's
                // flags.
                span = new UrlSpanNoUnderline(span.URL);
                spannableString.SetSpan(span, start, end, 0);
            }
        }
    }
}
