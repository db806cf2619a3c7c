/*
 * The contract for hashing, text encryption with a key, random strings, and Base64 and URL-token
 * encoding and decoding, including the matching decode operation for each encoding.
 */
namespace Cylario.Utilities
{
    public interface IEncryptionHelper
    {
        string CalculateMd5Hash(string input);
        string CalculateSha256(string password);
        string EncryptText(string text, string key);
        string DecryptText(string text, string key);
        string RandomString(int size, bool lowerCase);
        string Base64Encode(string plainText);
        string Base64Decode(string base64EncodedData);
        string Base64ForUrlEncode(string str);
        string Base64ForUrlDecode(string str);
        string UrlTokenEncode(byte[] input);
        byte[] UrlTokenDecode(string input);
        string ConvertDoubleBackslashesToEscape(string input);
    }
}
