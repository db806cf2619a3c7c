/*
 * Text watcher that keeps an edit text at the text it held when the watcher was created, undoing
 * every change after the edit.
 */
using System;
using Android.Runtime;
using Android.Text;
using AndroidX.AppCompat.Widget;
using Java.Lang;

namespace com.velvimex.motoscan.customWidgets
{
    /// <summary>
    /// This watcher prevent EditText from editing. When a new text got added it reset to original input.
    /// </summary>
    public class ReadOnlyTextWatcher : Java.Lang.Object, ITextWatcher, INoCopySpan
    {
        private readonly AppCompatEditText _appCompatEditText;
        public bool ReadOnly { get; set; } = true;
        private string _orgText;
        private bool _backspacepressed;
        private bool _ignoreTextChange;

        public ReadOnlyTextWatcher()
        {

        }
        public ReadOnlyTextWatcher(AppCompatEditText appCompatEditText)
        {
            _appCompatEditText = appCompatEditText;
            _orgText = appCompatEditText.Text;
        }
        public void AfterTextChanged(IEditable s)
        {
            // A watcher made with the parameterless constructor has no field attached and does
            // nothing.
            if (_appCompatEditText == null || _ignoreTextChange)
            {
                return;
            }
            try
            {
                // Assigning the text below raises this callback again; the flag makes that nested
                // call return at once instead of recursing.
                _ignoreTextChange = true;
                if (ReadOnly && !_appCompatEditText.Text.Equals(_orgText))
                {
                    IInputFilter[] filters = _appCompatEditText.GetFilters();
                    // Input filters are cleared so that none of them, such as a length limit, can
                    // reject or change the restored text. They are put back straight afterwards.
                    _appCompatEditText.SetFilters(new IInputFilter[0]);
                    _appCompatEditText.Text = _orgText;
                    _appCompatEditText.SetFilters(filters);
                }
            }
            finally
            {
                _ignoreTextChange = false;
            }
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
            
        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            _backspacepressed = count == 0;
        }
    }
}
