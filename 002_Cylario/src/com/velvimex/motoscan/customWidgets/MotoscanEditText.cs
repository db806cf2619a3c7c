/*
 * Edit text with a read-only mode that works through a text watcher. That watcher puts the text
 * back whenever it changes. While the mode is on, any other text watcher is refused, so a later
 * watcher cannot interfere with the restore.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using AndroidX.AppCompat.Widget;

namespace com.velvimex.motoscan.customWidgets
{
    public class MotoscanEditText : AppCompatEditText
    {
        private ITextWatcher _readOnlyTextWatcher;
        private bool _readOnly;
        /// <summary>
        /// Turning this on always replaces the watcher, so the text at that moment becomes the
        /// value that is restored. Turning it off removes the watcher, and the field becomes
        /// editable again.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                if (_readOnly)
                {
                    if(_readOnlyTextWatcher != null)
                        RemoveTextChangedListener(_readOnlyTextWatcher);
                    // The new watcher is stored before it is added. The add override lets it
                    // through because it is a read-only watcher.
                    _readOnlyTextWatcher = new ReadOnlyTextWatcher(this);
                    AddTextChangedListener(_readOnlyTextWatcher);
                }
                else
                {
                    if(_readOnlyTextWatcher != null)
                        RemoveTextChangedListener(_readOnlyTextWatcher);
                    _readOnlyTextWatcher = null;
                }
            }
        }
        protected MotoscanEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public MotoscanEditText(Context context) : base(context)
        {
            Init();
        }

        public MotoscanEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public MotoscanEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        //Init function shared by all constructors
        private void Init()
        {
        }

        public override void AddTextChangedListener(ITextWatcher watcher)
        {
            // Throws only while read-only mode is active. Watchers added before the mode was
            // turned on stay attached.
            if (ReadOnly && _readOnlyTextWatcher != null && !(watcher is ReadOnlyTextWatcher))
            {
                throw new Exception("Add new textlistener will remove read only. VELVIMEX");
            }
            else
            {
                base.AddTextChangedListener(watcher);
            }
        }
    }
}
