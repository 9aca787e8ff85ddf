/*
 * Declares MD5 hashing of a string or a byte array, returning the hash as a string.
 */
namespace ElviDex.Public.Misc
{
    public interface IHashingUtilities
    {
        string CalculateMD5Hash(string input);
        string CalculateMD5Hash(byte[] input);
    }
}
