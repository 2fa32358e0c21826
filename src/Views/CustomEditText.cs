/*
 * Edit text that, when ClearFocusOnBack is set (the default), drops its focus as Back is pressed,
 * before the input method handles the key.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Support.V7.Widget;

namespace MyDrugs.Views
{
    public class CustomEditText : AppCompatEditText
    {
        public bool ClearFocusOnBack { get; set; }

        public CustomEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ClearFocusOnBack = true;
        }

        /// <summary>
        /// OnKeyPreIme sees Back before the keyboard consumes it. Focus is cleared, and the event
        /// still goes to the base class so the keyboard closes as usual.
        /// </summary>
        public override bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            if (ClearFocusOnBack && keyCode == Keycode.Back)
            {
                ClearFocus();
            }
            return base.OnKeyPreIme(keyCode, e);
        }
    }
}
