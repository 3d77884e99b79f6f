using System.Text.RegularExpressions;

namespace DSUtilities
{
    /// <summary>
    /// Validates names with regular expressions.
    /// </summary>
    public static class RegularExpressionValidator
    {
        /// <summary>
        /// The names Windows reserves for devices.
        /// </summary>
        private static readonly Regex ReservedKeywords = new Regex(@"^(CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Determines whether the name is a name that Windows reserves for a device, in any case.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>True if reserved, false if not.</returns>
        public static bool IsReservedKeyword(string name)
        {
            return ReservedKeywords.IsMatch(name);
        }
    }
}
