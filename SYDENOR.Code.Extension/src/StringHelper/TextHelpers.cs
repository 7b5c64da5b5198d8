namespace SYDENOR.Code.Extension.StringHelper
{
    public static class TextHelpers
    {
        /// <summary>
        ///   Encloses the text in <paramref name="prefix"/> and <paramref name="suffix"/> (the prefix when null);
        ///   with <paramref name="onlyIfNotEmpty"/> an empty text stays as it is.
        /// </summary>
        public static string Quote(this string @this, string prefix = "\"", string suffix = null, bool onlyIfNotEmpty = false)
        {
            if (onlyIfNotEmpty && string.IsNullOrEmpty(@this))
                return @this;
            // A null suffix makes the prefix close the text too, so "a".Quote("'") gives "'a'". A
            // null text gives just the two quotes.
            return prefix + @this + (suffix ?? prefix);
        }
    }
}
