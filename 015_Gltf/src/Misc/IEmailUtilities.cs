/*
 * Declares a check of whether an email address string is valid.
 */
namespace ElviDex.Public.Misc
{
    public interface IEmailUtilities
    {
        bool EmailIsValid(string emailAddress);
    }
}
