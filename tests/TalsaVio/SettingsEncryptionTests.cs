/*
 * Tests AESHelper string and file encryption with a given and a default IV, the MD5 string hash,
 * and XmlSerialization to files and strings. A wrong key or IV must not give back the plain text,
 * and non-Base64 input must throw FormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TalsaVio.Security.Cryptography;
using TalsaVio.XML;
using Xunit;

public class SettingsEncryptionTests
{
    const string Iv = "0123456789abcdef";

    [Fact]
    public void AesEncryptsStringsAndFilesWithGivenAndDefaultIv()
    {
        var aes = new AESHelper();
        var withIv = aes.EncryptString("Grüße 123", "key", Iv);
        var withDefaultIv = aes.EncryptString("Grüße 123", "key");

        // The same text and key give different ciphertexts with Iv and with the default IV.
        Assert.NotEqual(withIv, withDefaultIv);
        Assert.Equal("Grüße 123", aes.DecryptString(withIv, "key", Iv));
        Assert.Equal("Grüße 123", aes.DecryptString(withDefaultIv, "key"));
        // The well-known MD5 digest of "abc", as upper-case hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MD5.HashString("abc"));
        // A key with non-ASCII characters also decrypts back.
        Assert.Equal("Grüße 123", aes.DecryptString(aes.EncryptString("Grüße 123", "Schlüssel-äöü-ß!"), "Schlüssel-äöü-ß!"));

        var file = Path.GetTempFileName();
        try
        {
            File.WriteAllText(file, "<Device/>");
            // EncryptFile replaces the file's content, so the plain text is gone; DecryptFile
            // returns the text.
            aes.EncryptFile(file, "key");
            Assert.DoesNotContain("Device", File.ReadAllText(file));
            Assert.Equal("<Device/>", aes.DecryptFile(file, "key"));
            // Rewritten so the second encryption starts from plain text, whatever DecryptFile left
            // in the file.
            File.WriteAllText(file, "<Device/>");
            aes.EncryptFile(file, "key", Iv);
            Assert.Equal("<Device/>", aes.DecryptFile(file, "key", Iv));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void AesRefusesAnotherKeyOrIv()
    {
        var aes = new AESHelper();
        var encrypted = aes.EncryptString("0123456789abcdef0123", "000000", Iv);

        // A wrong key or IV may throw CryptographicException, which Decrypt turns into null, or
        // may give other text; either differs from the plain text.
        Assert.NotEqual("0123456789abcdef0123", Decrypt(() => aes.DecryptString(encrypted, "111111", Iv)));
        Assert.NotEqual("0123456789abcdef0123", Decrypt(() => aes.DecryptString(encrypted, "000000", "fedcba9876543210")));
        Assert.Throws<FormatException>(() => aes.DecryptString("not base64!", "000000"));
    }

    static string Decrypt(Func<string> decrypt)
    {
        try
        {
            return decrypt();
        }
        catch (System.Security.Cryptography.CryptographicException)
        {
            return null;
        }
    }

    /// <summary>
    /// A public class with a parameterless constructor and settable properties, the shape
    /// XmlSerializer needs.
    /// </summary>
    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
        public List<string> Items { get; set; } = new List<string>();
    }

    [Fact]
    public void XmlSerializationWritesAndReadsFilesAndStrings()
    {
        var sample = new Sample { Name = "a<b", Count = 3, Items = { "x", "y" } };
        var file = Path.GetTempFileName();
        try
        {
            // Both reads expect sample's values, so the later write without the flag must leave
            // only sample in the file; "a<b" checks escaping.
            XmlSerialization.WriteToXmlFile(file, new Sample { Name = "old" }, true);
            XmlSerialization.WriteToXmlFile(file, sample);
            var fromFile = XmlSerialization.ReadFromXmlFile<Sample>(file);
            var fromString = XmlSerialization.ReadFromXmlString<Sample>(XmlSerialization.WriteToXmlString(sample));

            foreach (var read in new[] { fromFile, fromString })
                Assert.Equal(("a<b", 3, "x y"), (read.Name, read.Count, string.Join(" ", read.Items)));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
