/*
 * Checks email address syntax against one case-insensitive regular expression, which is built in
 * the constructor.
 */
using System.Text.RegularExpressions;

namespace ElviDex.Public.Misc
{
    public class EmailUtilities : IEmailUtilities
    {
        private static Regex ValidEmailRegex;
        public EmailUtilities()
        {
            ValidEmailRegex = new Regex(@"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$", RegexOptions.IgnoreCase);
        }

        public bool EmailIsValid(string emailAddress)
        {
            // A null address makes Regex.IsMatch throw ArgumentNullException rather than return
            // false.
            return ValidEmailRegex.IsMatch(emailAddress);
        }
    }
}
