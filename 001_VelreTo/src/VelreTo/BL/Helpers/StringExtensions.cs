/*
 * String helpers for accent-insensitive matching and for capitalization, plus a way to attach text
 * to enum members. ContainsWithNoDiacritics sends both strings through ReplaceDiacritics, which
 * lowercases them and turns the five acute vowels into plain ones, and then runs an ordinal
 * search. StringValueAttribute stores a text that EnumExtension.GetStringValue reads back from an
 * enum member's field, with the member name as the fallback.
 */
using System;
using System.Reflection;
using System.Text;

namespace VelreTo.BL.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// Check if a string contains another string, ignoring case and accented vowels
        /// </summary>
        /// <param name="source">String to search in</param>
        /// <param name="toCheck">String to search for</param>
        /// <returns>True if toCheck is found in source</returns>
        public static bool ContainsWithNoDiacritics(this string source, string toCheck)
        {
            if (string.IsNullOrEmpty(toCheck) || string.IsNullOrEmpty(source))
            {
                return false;
            }

            // The byte round trip gives back the same text for any well-formed string, so the
            // match depends only on ReplaceDiacritics.
            var toRemove = Encoding.GetEncoding("UTF-8").GetBytes(toCheck);
            var destiny = ReplaceDiacritics(Encoding.UTF8.GetString(toRemove, 0, toRemove.Length));

            toRemove = Encoding.UTF8.GetBytes(source);
            var source2 = ReplaceDiacritics(Encoding.UTF8.GetString(toRemove, 0, toRemove.Length));

            // Both sides are already lowercase: source "Cancún Centro" becomes "cancun centro",
            // toCheck "CANCÚN" becomes "cancun", and the search finds it.
            return source2.IndexOf(destiny, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// This only uppercases, so "mérida" becomes "MÉRIDA" and its accent stays; null or
        /// whitespace input comes back unchanged.
        /// </summary>
        public static string ReplaceDiacriticsToUpper(this string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return source;
            }

            return source.ToUpper();
        }

        public static string ReplaceDiacritics(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return source;
            }
			
			// Lowercasing first lets "Á" reach the "á" replacement; other marks, such as those in
			// "ñ" or "ü", are kept.
			source = source.ToLower();
			source = source.Replace("á", "a");
			source = source.Replace("é", "e");
			source = source.Replace("í", "i");
			source = source.Replace("ó", "o");
			return source.Replace("ú", "u");
        }

		public static string FirstCharToUpper(string input)
		{
			switch (input)
			{
				case null: throw new ArgumentNullException("input");
				case "": throw new ArgumentException("input cannot be empty", "input");
				// The uppercasing follows the current culture; "hotel" becomes "Hotel".
				default: return input[0].ToString().ToUpper() + input.Substring(1);
			}
		}
    }

    public class StringValueAttribute : System.Attribute
    {
        private readonly string StringValue;

        public StringValueAttribute(string value)
        {
            StringValue = value;
        }

        public string Value
        {
            get { return StringValue; }
        }
    }

    public static class EnumExtension
    {
        public static string GetStringValue(this Enum value)
        {
            // Looks up the field that has the enum member's name and reads its
            // StringValueAttribute; members without one return their own name.
            StringValueAttribute attribute = value.GetType().GetRuntimeField(value.ToString()).GetCustomAttribute(typeof(StringValueAttribute)) as StringValueAttribute;
            if (attribute != null)
            {
                return attribute.Value;
            }
            else
            {
                return value.ToString();
            }
        }
    }
}
