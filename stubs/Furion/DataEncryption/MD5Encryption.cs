// Stand-in for Furion's MD5Encryption: lower-case hex MD5 of the UTF-8 text.
using System.Security.Cryptography;
using System.Text;

namespace Furion.DataEncryption;

public static class MD5Encryption
{
    public static string Encrypt(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
}
