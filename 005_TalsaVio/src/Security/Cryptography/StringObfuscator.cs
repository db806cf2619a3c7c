namespace TalsaVio.Security.Cryptography
{
    public static class StringObfuscator
    {
        /// <summary>
        /// Turns a clear-text settings key into the key material used for AES (a 32 character hexadecimal MD5 hash).
        /// </summary>
        public static string DeobfuscateString(string key)
        {
            return MD5.HashString(key);
        }
    }
}
