/*
 * Keeps an edit-text preference's value as an int: typed text is parsed on save, and the stored
 * int is turned back into text on read.
 */
using Android.Content;
using Android.Preferences;
using Android.Util;

namespace WorkForce.Android
{
    public class IntEditTextPreference : EditTextPreference
    {
        public IntEditTextPreference (Context context) : base (context)
        {
        }

        public IntEditTextPreference (Context context, IAttributeSet attrs) : base (context, attrs)
        {
        }

        public IntEditTextPreference (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
        {
        }

        protected override string GetPersistedString (string defaultReturnValue)
        {
            // The caller's default is ignored, so a value never saved reads back as "-1".
            return GetPersistedInt (-1).ToString();
        }

        protected override bool PersistString (string value)
        {
            // Blank or whitespace input is saved as -1, the same value a missing preference reads
            // back as.
            return PersistInt (string.IsNullOrWhiteSpace(value) ? -1 : int.Parse(value));
        }
    }
}
