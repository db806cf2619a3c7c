/*
 * Collects stateless string helpers for hashing, Base64, URL-safe tokens, random letters and text
 * encryption. EncryptText and DecryptText turn any key into an MD5 hex string and pass its first
 * 16 characters to AESHelper, so both sides must start from the same key text. Base64ForUrlEncode
 * and Base64ForUrlDecode go through UrlTokenEncode and UrlTokenDecode. These swap '+', '/' and
 * trailing '=' for '-', '_' and one padding-count digit.
 */
using Cylario.Services.Configurationservice;
using TalsaVio.Security.Cryptography;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Cylario.Utilities
{
    class EncryptionHelper : IEncryptionHelper
    {
        public string CalculateMd5Hash(string input)
        {
            // step 1, calculate MD5 hash from input  
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ASCII encoding turns each non-ASCII character into '?' before hashing; the result is
            // 32 uppercase hex digits, two per byte of the 16-byte digest.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string  
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }

        public string Base64ForUrlEncode(string str)
        {
            byte[] encbuff = Encoding.UTF8.GetBytes(str);
            return UrlTokenEncode(encbuff);
        }

        public string Base64ForUrlDecode(string str)
        {
            byte[] decbuff = UrlTokenDecode(str);
            return Encoding.UTF8.GetString(decbuff);
        }

        public string EncryptText(string text, string key)
        {
            if (key == string.Empty)
                return text;

            var helper = new AESHelper();
            key = CalculateMd5Hash(key);
            // The MD5 hex string has 32 characters; only the first 16 are passed on as the key
            // string.
            return helper.EncryptString(text, key.Substring(0, 16));
        }

        public string DecryptText(string text, string key)
        {
            if (key == string.Empty)
                return text;

            key = CalculateMd5Hash(key);
            var helper = new AESHelper();
            // The key must be derived exactly as in EncryptText, or AESHelper receives a different
            // key string.
            return helper.DecryptString(text, key.Substring(0, 16));
        }

        public string RandomString(int size, bool lowerCase)
        {
            var builder = new StringBuilder();
            using (var random = RandomNumberGenerator.Create())
            {
                var buffer = new byte[1];
                char ch;
                // Runs from 1 to size inclusive, giving exactly size characters; a size of zero or
                // less gives an empty string.
                for (var i = 1; i < size + 1; i++)
                {
                    do
                    {
                        random.GetBytes(buffer);
                    } while (buffer[0] >= 234);
                    // Adding 65 maps 0–25 onto 'A'–'Z'; for example byte 27 gives 27 % 26 = 1,
                    // then 66, which is 'B'.
                    ch = Convert.ToChar(buffer[0] % 26 + 65);
                    builder.Append(ch);
                }
            }
            if (lowerCase)
                return builder.ToString().ToLower();
            return builder.ToString();
        }

        public string CalculateSha256(string password)
        {
            var sha256 = new SHA256Managed();
            var builder = new StringBuilder();
            byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(password), 0,
                                              Encoding.UTF8.GetByteCount(password));
            foreach (var item in bytes)
            {
                // Lowercase hex, 64 characters, unlike the uppercase output of CalculateMd5Hash.
                builder.Append(item.ToString("x2"));
            }
            return builder.ToString();
        }

        public string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        public string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }

        public byte[] UrlTokenDecode(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            int length = input.Length;
            if (length < 1)
            {
                return new byte[0];
            }

            // The last character is a digit telling how many '=' to restore, and a value outside
            // 0–10 makes the method return null. Example: "TWE1" gives padding 1, so "TWE" plus
            // one '=' becomes "TWE=", which decodes to the two bytes of "Ma".
            int paddingCount = input[length - 1] - '0';
            if ((paddingCount < 0) || (paddingCount > 10))
            {
                return null;
            }
            char[] chArray = new char[(length - 1) + paddingCount];
            for (int i = 0; i < (length - 1); i++)
            {
                char ch = input[i];
                switch (ch)
                {
                    case '-':
                        chArray[i] = '+';
                        break;

                    case '_':
                        chArray[i] = '/';
                        break;

                    default:
                        chArray[i] = ch;
                        break;
                }
            }
            for (int j = length - 1; j < chArray.Length; j++)
            {
                chArray[j] = '=';
            }
            // Convert.FromBase64CharArray throws FormatException if the rebuilt text is not valid
            // Base64.
            return Convert.FromBase64CharArray(chArray, 0, chArray.Length);
        }

        public string ConvertDoubleBackslashesToEscape(string input)
        {
            char[] delimiters = { '\\' };
            string result = "";
            string[] words = input.Split(delimiters);
            for (int i = 0; i <= words.Length - 1; i++)
            {
                result = i <= words.Length - 2 ? result + words[i] + '\\' : result + words[i];
            }
            return result;
        }

        public string UrlTokenEncode(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (input.Length < 1)
            {
                return string.Empty;
            }
            string str = null;

            int length = 0;
            char[] chArray = null;

            str = Convert.ToBase64String(input);
            if (str == null)
            {
                return null;
            }
            length = str.Length;
            while (length > 0)
            {
                // Walks back over trailing '=' characters (0x3d), so length ends at the first
                // padding position.
                if (((byte)str[length - 1]) != 0x3d)
                {
                    break;
                }
                length--;
            }
            chArray = new char[length + 1];
            // Appends the count of stripped '=' as a digit, 0x30 being '0'. Base64 pads with at
            // most two, so this is '0', '1' or '2'; "TWE=" becomes "TWE1".
            chArray[length] = (char)(0x30 + (str.Length - length));
            for (int i = 0; i < length; i++)
            {
                char ch = str[i];
                switch (ch)
                {
                    case '+':
                        chArray[i] = '-';
                        break;

                    case '/':
                        chArray[i] = '_';
                        break;

                    case '=':
                        chArray[i] = ch;
                        break;

                    default:
                        chArray[i] = ch;
                        break;
                }
            }
            return new string(chArray);
        }

    }
}
