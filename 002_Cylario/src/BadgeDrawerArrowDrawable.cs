/*
 * Extends the navigation drawer arrow icon so it also paints a filled circle with optional centred
 * text near its top-right corner. The constructor sets up one paint for the circle and one for the
 * text. Draw paints the arrow first and then the badge on top of it. Each setter stores its value
 * and asks for a redraw only when the value actually changes.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using AndroidX.AppCompat.Graphics.Drawable;
using Java.Util;
using static Android.Graphics.Paint;

/// <summary>
/// This is an example badge drawable using the {@link DrawerArrowDrawable}.
/// It adds a red circle with text to the top right corner of the 
/// drawer arrow.
/// </summary>
public class BadgeDrawerArrowDrawable : DrawerArrowDrawable
{
    /// <summary>
    /// Badge radius as a fraction of the drawable width; it also sets the text size as a fraction
    /// of the intrinsic height.
    /// </summary>
    private static float SIZE_FACTOR = (float)0.3;
    /// <summary>
    /// With 0.3 this is 0.15, which keeps the badge centre that far in from the right and top
    /// edges.
    /// </summary>
    private static float HALF_SIZE_FACTOR = (float)(SIZE_FACTOR / 2.0);

    private Paint backgroundPaint;
    private Paint textPaint;
    private bool enabled = true;
    private string text;

    public BadgeDrawerArrowDrawable(Context context) : base(context)
    {
        backgroundPaint = new Paint
        {
            Color = Color.Red,
            AntiAlias = true
        };

        textPaint = new Paint();
        textPaint.Color = Color.White;
        textPaint.AntiAlias = true;
        textPaint.SetTypeface(Typeface.DefaultBold);
        textPaint.TextAlign = Align.Center;
        // Sized once from the intrinsic height, so later bounds changes do not rescale the text.
        textPaint.TextSize = SIZE_FACTOR * IntrinsicHeight;
    }

    public override void Draw(Canvas canvas)
    {
        // Drawing the arrow first lets the badge cover it where they overlap.
        base.Draw(canvas);

        if (!enabled)
        {
            return;
        }

        Rect destination = Bounds;

        // For a 100 by 100 bounds this gives a centre at (85, 15) and a radius of 30, so the
        // circle runs past the top and right edges.
        float badgeX = (1f - HALF_SIZE_FACTOR) * destination.Width();
        float badgeY = HALF_SIZE_FACTOR * destination.Height();

        canvas.DrawCircle(badgeX, badgeY, SIZE_FACTOR * destination.Width(), backgroundPaint);

        if (text == null || text.Length == 0)
        { // noop
            return;
        }

        Rect textBounds = new Rect();
        textPaint.GetTextBounds(text, 0, text.Length, textBounds);
        // The baseline is moved down by half the measured glyph height so the text sits roughly
        // centred on the badge centre.
        float height = textBounds.Height() / 2f;
        canvas.DrawText(text, badgeX, badgeY + height, textPaint);
    }

    public void SetEnabled(bool enabled)
    {
        if (this.enabled != enabled)
        {
            this.enabled = enabled;
            InvalidateSelf();
        }
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void setText(string text)
    {
        // Uses a null-safe comparison, so setting null twice does not trigger a redraw.
        if (!Objects.Equals(this.text, text))
        {
            this.text = text;
            InvalidateSelf();
        }
    }

    public Java.Lang.String getText()
    {
        return (Java.Lang.String)(Java.Lang.Object)text;
    }

    public void SetBackgroundColor(Android.Graphics.Color color)
    {
        if (backgroundPaint.Color != color)
        {
            backgroundPaint.Color = color;
            InvalidateSelf();
        }
    }

    public int GetBackgroundColor()
    {
        return (int)backgroundPaint.Color;
    }

    public void SetTextColor(Android.Graphics.Color color)
    {
        if (textPaint.Color != color)
        {
            textPaint.Color = color;
            InvalidateSelf();
        }
    }

    public Android.Graphics.Color getTextColor()
    {
        return textPaint.Color;
    }
}
