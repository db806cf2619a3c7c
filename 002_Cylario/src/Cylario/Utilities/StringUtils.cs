/*
 * String helpers that act on every match after the first one, and that turn written escape
 * sequences into real control characters.
 */
using Java.Lang;

namespace Cylario.Utilities
{
    class StringUtils
    {
        private static string RemoveCharsExceptFirstInstance(string source,string remove)
        {
            var indexOfFirstInstance = source.IndexOf(remove, System.StringComparison.Ordinal);
            string firstChunck="", lastChunck="";
            if (indexOfFirstInstance != -1)
            {
                firstChunck = source.Substring (0, indexOfFirstInstance + remove.Length);
                lastChunck = source.Substring (indexOfFirstInstance + remove.Length);
                return firstChunck + lastChunck.Replace (remove, "");
            }
            return firstChunck + lastChunck;
        }

        /// <summary>
        /// Finds the first match by ordinal comparison and replaces only the later ones:
        /// ReplaceExceptFirst("a,b,c", ",", ";") gives "a,b;c", and text with no match comes back
        /// unchanged.
        /// </summary>
        public static string ReplaceExceptFirst(string text, string search, string replace)
        {
            var indexOfFirstInstance = text.IndexOf(search, System.StringComparison.Ordinal);
            if (indexOfFirstInstance<0)return text;
            var indexLastChunck = indexOfFirstInstance + search.Length;
            string firstChunk = text.Substring(0,indexLastChunck);
            string lastChunk = text.Substring (indexLastChunck).Replace (search, replace);
            return firstChunk + lastChunk;
        }

        /// <summary>
        /// Turns the two-character sequences backslash-r, backslash-t and backslash-n into carriage
        /// return, tab and newline, so text holding a written backslash-n gets a real line break;
        /// other backslash sequences stay as they are.
        /// </summary>
        public static string MakeDoubleBackslashEscape(string text)
        {
            var textWithNewLine = text;
            textWithNewLine = textWithNewLine.Replace(@"\r", "\r");
            textWithNewLine = textWithNewLine.Replace(@"\t", "\t");
            textWithNewLine = textWithNewLine.Replace(@"\n", "\n");

            return textWithNewLine;
        }
    }
}
