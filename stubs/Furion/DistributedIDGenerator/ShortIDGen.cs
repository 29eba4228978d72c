// Stand-in for Furion's ShortIDGen: random characters of the kinds the options allow.
using System.Security.Cryptography;

namespace Furion.DistributedIDGenerator;

public static class ShortIDGen
{
    public static string NextID(GenerationOptions options) => RandomNumberGenerator.GetString(
        "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ" + (options.UseNumbers ? "0123456789" : "") + (options.UseSpecialCharacters ? "_-" : ""),
        options.Length);
}
