using System;
using System.Security.Cryptography;
using System.Text;

namespace BRIDEDEX.CMS.Core.Security
{
  /// <summary>
  /// Decryption of secrets kept in the settings, such as the SMTP password.
  /// </summary>
  public static class Crypto
  {
    /// <summary>
    /// Decrypts Base64 text holding a 16-byte IV followed by AES-256-CBC ciphertext (PKCS7). The
    /// AES key is the SHA-256 of the key text in UTF-8. Empty text gives an empty string.
    /// </summary>
    public static string Decrypt(string text, string key)
    {
      if (text.IsNullOrEmpty())
      {
        return string.Empty;
      }
      byte[] data = text.Base64ToByteArray();
      byte[] iv = new byte[16];
      Array.Copy(data, iv, iv.Length);
      using (var sha = SHA256.Create())
      using (var aes = Aes.Create())
      {
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        using (var decryptor = aes.CreateDecryptor(sha.ComputeHash(key.ToByteArray()), iv))
        {
          return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
        }
      }
    }
  }
}
