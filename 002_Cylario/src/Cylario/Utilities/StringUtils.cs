using Java.Lang;

namespace Cylario.Utilities
{
    class StringUtils
    {
        private static string RemoveCharsExceptFirstInstance(string source,string remove)
        {
            var indexOfFirstInstanceOfDot = source.IndexOf(remove, System.StringComparison.Ordinal);
            string firstChunck="", lastChunck="";
            if (indexOfFirstInstanceOfDot != -1)
            {
                firstChunck = source.Substring (0, indexOfFirstInstanceOfDot + remove.Length);
                lastChunck = source.Substring (indexOfFirstInstanceOfDot + remove.Length);
                return firstChunck + lastChunck.Replace (remove, "");
            }
            return firstChunck + lastChunck;
        }

        public static string ReplaceExceptFirst(string text, string search, string replace)
        {
            var indexOfFirstInstanceOfDot = text.IndexOf(search, System.StringComparison.Ordinal);
            if (indexOfFirstInstanceOfDot<0)return text;
            var indexLastChunck = indexOfFirstInstanceOfDot + search.Length;
            string firstChunk = text.Substring(0,indexLastChunck);
            string lastChunk = text.Substring (indexLastChunck).Replace (search, replace);
            return firstChunk + lastChunk;
        }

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
