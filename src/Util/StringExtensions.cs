/*
 * String helpers that capitalise the first letter of plain text or the first text after a leading
 * HTML tag, replace a span at an index, and replace every case-insensitive match of a pattern.
 * UppercaseFirstInHtml falls back to UppercaseFirst and does its edit through ReplaceAt.
 */
using System;
using System.Linq;

namespace MyDrugs.Util
{
    public static class StringExtensions
    {
        public static string UppercaseFirst(this string s)
        {
            // Null and empty both give string.Empty, while UppercaseFirstInHtml hands null back
            // unchanged.
            if(string.IsNullOrEmpty(s))
                return string.Empty;

            return char.ToUpper(s[0]) + s.Substring(1);
        }

        public static string UppercaseFirstInHtml(this string text)
        {
            if(string.IsNullOrEmpty(text))
                return text;

            // Only one leading tag is skipped, so "<b>word</b>" becomes "<b>Word</b>", but in
            // "<p><b>x" the character after the first '>' is '<' and nothing changes. If there is
            // no '>', ix is -1 and the '<' at index 0 is rewritten as itself, so the text stays
            // the same.
            if(text.FirstOrDefault() == '<')
            {
                // első tag vége
                var ix = text.IndexOf('>');

                // ha a tag utáni elem létezik, akkor azt nagybetűsítjük
                if(text.Length > ix + 1)
                {
                    var uppercasedChar = char.ToUpper(text.ElementAtOrDefault(ix + 1));
                    return text.ReplaceAt(ix + 1, 1, uppercasedChar.ToString());
                }
                else
                    return text; // csak tag, sima visszatérés
            }
            else
                return text.UppercaseFirst();
        }

        public static string ReplaceAt(this string str, int index, int length, string replace)
        {
            // Math.Min stops the removal at the end of the string, so "abc".ReplaceAt(2, 5, "X")
            // removes one character and gives "abX".
            return str
                .Remove(index, Math.Min(length, str.Length - index))
                .Insert(index, replace);
        }

        public static string ReplaceCaseInsensitive(this string original, string pattern, string replacement)
        {
            // https://stackoverflow.com/questions/9026898/case-insensitive-replace-func-with-stringcomparison-func-parameter

            if(string.IsNullOrEmpty(original))
                return original;

            var count = 0;
            var position0 = 0;
            var position1 = 0;
            var upperOriginal = original.ToUpper();
            var upperPattern = pattern.ToUpper();
            // inc is the growth if the largest number of matches that can fit are all replaced.
            // For "aXbx", pattern "x" and replacement "yy" it is 4 / 1 * 1 = 4, which gives an
            // 8-char buffer for the 6-char result "ayybyy".
            int inc = (original.Length / pattern.Length) * (replacement.Length - pattern.Length);
            char[] chars = new char[original.Length + Math.Max(0, inc)];

            // Matching is done on uppercased copies, so case is ignored, while the copied text
            // comes from the original and keeps its case. An empty pattern fails earlier, dividing
            // by zero where inc is worked out.
            while((position1 = upperOriginal.IndexOf(upperPattern, position0, StringComparison.Ordinal)) != -1)
            {
                for(int i = position0; i < position1; ++i)
                    chars[count++] = original[i];
                for(int i = 0; i < replacement.Length; ++i)
                    chars[count++] = replacement[i];
                position0 = position1 + pattern.Length;
            }
            // position0 still at 0 means nothing matched, so the original instance is returned
            // without building a new string.
            if(position0 == 0)
                return original;
            for(int i = position0; i < original.Length; ++i)
                chars[count++] = original[i];
            return new string(chars, 0, count);
        }
    }
}
