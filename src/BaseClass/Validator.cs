/*
 * True when the whole string is a local part, an @, and a domain containing at least one dot.
 */
using System.Text.RegularExpressions;

namespace BaseClass
{
    public static class Validator
    {
        public static bool CheckEmail(string sEmail)
        {
            return Regex.IsMatch(sEmail, @"^[\w.%+-]+@[\w-]+(\.[\w-]+)+$");
        }
    }
}
