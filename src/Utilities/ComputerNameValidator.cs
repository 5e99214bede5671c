namespace Ixvelor.Migrate7.InjectionMapper.Utilities
{
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Validator for ComputerNames
    /// </summary>
    public static class ComputerNameValidator
    {
        /// <summary>
        /// Maximum length for ComputerName
        /// </summary>
        private const int MaxComputerNameLength = 15;

        /// <summary>
        /// Valid special characters per KB #269155
        /// </summary>
        private const string ValidSpecialCharacters = "!@#$%^&')(.-_{}~";

        /// <summary>
        /// Valid basic, includes only the lowercase alphabet and numbers
        /// </summary>
        private const string ValidBasicCharacters = "abcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// Property for determining if a given string is a computer name
        /// </summary>
        /// <param name="name">computer name to verify</param>
        /// <returns><see cref="ValidationResult"/> based on the result</returns>
        public static ValidationResult IsValidComputerName(this string name)
        {
            var result = ValidationResult.Valid;

            // The length is checked before any character, so an overlong name reports TooLong even
            // if it has invalid characters. A null name throws. An empty name is Valid.
            if (name.Length > MaxComputerNameLength)
            {
                return ValidationResult.TooLong;
            }

            foreach (char ch in name)
            {
                ValidationResult charValid = ValidationResult.Valid;

                // Examples: "ab-1" is Valid, "büro" is ValidWithUnicode, and "a b" is
                // InvalidCharacters because of the space.
                if (ValidBasicCharacters.Contains(ch) || ValidSpecialCharacters.Contains(ch))
                {
                    charValid = ValidationResult.Valid;
                }
                else if (IsAlphaNumeric(ch))
                {
                    charValid = ValidationResult.ValidWithUnicode;
                }
                else
                {
                    charValid = ValidationResult.InvalidCharacters;
                }

                ////
                //// Below ensures that the worst validation result is returned
                ////
                // Any invalid character makes the whole word invalid
                if (charValid == ValidationResult.InvalidCharacters)
                {
                    // An invalid character is final, so the scan stops at once.
                    return ValidationResult.InvalidCharacters;
                }

                // If any character requires unicode, make the whole word unicode
                if (charValid == ValidationResult.ValidWithUnicode)
                {
                    result = ValidationResult.ValidWithUnicode;
                }
            }

            return result;
        }

        /// <summary>
        /// discover if the provided character is alphanumeric
        /// </summary>
        /// <param name="ch">character to verify</param>
        /// <returns>true if it is alphanumeric</returns>
        private static bool IsAlphaNumeric(char ch)
        {
            // Only letters and decimal digits qualify. Marks, letter-like numbers and symbols are
            // rejected.
            switch (CharUnicodeInfo.GetUnicodeCategory(ch))
            {
                case UnicodeCategory.UppercaseLetter:
                case UnicodeCategory.LowercaseLetter:
                case UnicodeCategory.TitlecaseLetter:
                case UnicodeCategory.OtherLetter:
                case UnicodeCategory.DecimalDigitNumber:
                    return true;

                default:
                    return false;
            }
        }
    }
}
