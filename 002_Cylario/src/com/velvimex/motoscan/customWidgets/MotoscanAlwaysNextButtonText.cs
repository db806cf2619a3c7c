/*
 * Edit text whose keyboard always shows its action key, such as Next or Done, in place of a plain
 * Enter key.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.AppCompat.Widget;

namespace com.velvimex.motoscan.customWidgets
{
    public class MotoscanAlwaysNextButtonText : MotoscanEditText
    {
        protected MotoscanAlwaysNextButtonText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
        }

        public MotoscanAlwaysNextButtonText(Context context) : base(context)
        {
        }

        public MotoscanAlwaysNextButtonText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MotoscanAlwaysNextButtonText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context,
            attrs, defStyleAttr)
        {
        }

        public override IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            IInputConnection connection = base.OnCreateInputConnection(outAttrs);
            // Runs after the base call has filled in the editor info, and clears the flag that
            // would otherwise swap the action key for a newline key, which multiline fields
            // normally set.
            outAttrs.ImeOptions &= ~ImeFlags.NoEnterAction;
            return connection;
        }
    }
}
