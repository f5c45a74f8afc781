// Stands in for UPersian (UPersian.Utils): right-to-left text helpers; text is shown as stored, so the fixes return it unchanged.
namespace UPersian.Utils
{
    public static class UPersianUtils
    {
        /// <summary>True when the text holds a letter of the Arabic block (Persian and Arabic script).</summary>
        public static bool IsRtl(string text)
        {
            if (text == null) return false;
            foreach (char c in text)
                if ((c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFEFF')) return true;
            return false;
        }

        public static string RtlFix(string text) { return text; }

        public static string FixPersianText(this string text) { return text; }
    }
}
