namespace DALVEREX
{
    /// <summary>
    /// Text helpers of the screens.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The text with its first letter in upper case.
        /// </summary>
        public static string FirstCharToUpper(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToUpper(text[0]) + text.Substring(1);
        }
    }
}
