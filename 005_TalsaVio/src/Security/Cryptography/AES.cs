using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace TalsaVio.Security.Cryptography
{
    public class AESHelper
    {
        /// <summary>
        /// Used by every overload without an iv argument, so anything encrypted through those
        /// overloads decrypts only while this value stays the same. It is 16 ASCII characters,
        /// which gives the 16-byte IV the cipher needs.
        /// </summary>
        internal string defaultIv = "uddh7Kq2vXm9Lp4w";

        /// <summary>
        /// Decrypts a string
        /// </summary>
        /// <param name="textToDecrypt">Base 64 string to decrypt</param>
        /// <param name="password">Key string</param>
        public string DecryptString(string textToDecrypt, string password, string iv)
        {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;
            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;

            // Invalid Base64 throws FormatException here, before any cipher work.
            byte[] encryptedData = Convert.FromBase64String(textToDecrypt);

            var pwdString = password;
            // A password under 16 characters is padded on the left with '0', so "abc" becomes
            // "0000000000000abc". Only the first 16 UTF-8 bytes are kept, so longer passwords that
            // share those bytes give the same key.
            pwdString = pwdString.PadLeft(16, '0'); //Just in case key isnt 16 bytes
            byte[] pwdBytes = Encoding.UTF8.GetBytes(pwdString)[..16];
            
            //'IV as byte array 
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv.Substring(0, 16));

            //'Now create the decryptor
            rijndaelCipher.Key = pwdBytes;
            // iv needs at least 16 characters, or Substring throws. Those 16 characters must also
            // encode to exactly 16 UTF-8 bytes, or setting the IV throws.
            rijndaelCipher.IV = ivBytes;

            var transform = rijndaelCipher.CreateDecryptor();
            // Throws CryptographicException when the key, IV or padding do not match what was used
            // to encrypt.
            byte[] plainText = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);

            return Encoding.UTF8.GetString(plainText, 0, plainText.Length);
        }

        /// <summary>
        /// Encrypts a string and returns it Base64 encoded
        /// </summary>
        /// <param name="textToEncrypt">Plain text</param>
        /// <param name="password">Key string</param>
        public string EncryptString(string textToEncrypt, string password, string iv)
        {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;
            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;

            var pwdString = password;
            pwdString = pwdString.PadLeft(16, '0'); //Just in case key isnt 16 bytes
            
            byte[] pwdBytes = Encoding.UTF8.GetBytes(pwdString)[..16];

            //'IV as byte array 
            byte[] keyIvBytes = Encoding.UTF8.GetBytes(iv.Substring(0, 16));

            //'Now create the encryptor
            rijndaelCipher.Key = pwdBytes;
            // Same key and IV derivation as DecryptString; the two must stay identical for round
            // trips to work.
            rijndaelCipher.IV = keyIvBytes;

            ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
            byte[] plainText = Encoding.UTF8.GetBytes(textToEncrypt);

            // PKCS7 always adds 1 to 16 bytes of padding. A 20-byte text becomes 32 bytes, which
            // is 44 Base64 characters, and an empty text still yields one 16-byte block.
            return Convert.ToBase64String(transform.TransformFinalBlock(plainText, 0, plainText.Length));
        }

        /// <summary>
        /// Wrapper string decryption function which uses the standard defaultIv unique to this wrapper
        /// </summary>
        public string DecryptString(string textToDecrypt, string password)
        {
            return DecryptString(textToDecrypt, password, defaultIv);
        }

        /// <summary>
        /// Wrapper string encryption function which uses the standard defaultIv unique to this wrapper
        /// </summary>
        public string EncryptString(string textToEncrypt, string password)
        {
            return EncryptString(textToEncrypt, password, defaultIv);
        }

        /// <summary>
        /// Decrypts an encrypted file and returns the clear text string
        /// </summary>
        /// <param name="filePath">File to decrypt</param>
        /// <param name="key">Key string</param>
        public string DecryptFile (string filePath, string key, string iv)
        {
            var encryptedFile = string.Empty;
            // The whole file is read as UTF-8 text and must contain only the Base64 string
            // produced by EncryptFile.
            using (var reader = new StreamReader(filePath, Encoding.UTF8))
            {
                encryptedFile = reader.ReadToEnd();
            }

            return DecryptString(encryptedFile, key, iv);
        }

        /// <summary>
        /// Wrapper decryption function for files encrypted with the default defaultIv
        /// </summary>
        public string DecryptFile(string filePath, string key)
        {
            return DecryptFile(filePath, key, defaultIv);
        }

        /// <summary>
        /// Encrypts the contents of a file. Note that the original file will be overwritten.
        /// </summary>
        /// <param name="filePath">File location</param>
        /// <param name="key">Key string</param>
        public void EncryptFile(string filePath, string key, string iv)
        {
            var decryptedFile = string.Empty;
            using (var reader = new StreamReader(filePath, Encoding.UTF8))
            {
                decryptedFile = reader.ReadToEnd();
            }
            
            var encryptedFile = EncryptString (decryptedFile, key, iv);
            
            // written beside the file first, so a failed write leaves the original in place
            var writer = new StreamWriter(new FileStream(filePath + ".tmp", FileMode.Create), Encoding.UTF8);
            writer.Write(encryptedFile);
            writer.Close();

            // File.Move throws when the destination exists, so the original is deleted first.
            // Until the move finishes, the encrypted content exists only in the .tmp file.
            if (File.Exists(filePath))
                File.Delete(filePath);
            File.Move(filePath + ".tmp", filePath);
        }

        /// <summary>
        /// Wrapper encryption function which uses the default defaultIv
        /// </summary>
        public void EncryptFile(string filePath, string key)
        {
            EncryptFile(filePath, key, defaultIv);
        }
    }

    /// <summary>
    /// This name hides System.Security.Cryptography.MD5, which is why the framework type is fully
    /// qualified inside.
    /// </summary>
    public static class MD5
    {
		public static string HashString(string input)
        {
			//Establish the hash
            var md5 = System.Security.Cryptography.MD5.Create();
            // ASCII turns each non-ASCII character into '?', so inputs differing only in such
            // characters hash alike. The result is always 32 uppercase hex characters.
            var inputBytes = Encoding.ASCII.GetBytes (input);
            var hashBytes = md5.ComputeHash(inputBytes);
            
            //Create a new Stringbuilder to collect the bytes
            //and create a string.
            var sb = new StringBuilder();
            
            //Loop through each byte of the hashed data 
            //and format each one as a hexadecimal string.
            for (var i = 0; i < hashBytes.Length; i++)
				sb.Append(hashBytes[i].ToString("X2"));
            
            //Return the hexadecimal string.
            return sb.ToString();
        }
    }
}
