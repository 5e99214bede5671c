/*
 * Pins down the result of the IsValidComputerName extension for sample names; a 16-character name
 * is TooLong even when it holds a space, so length is judged before the characters are.
 */
using Ixvelor.Migrate7.InjectionMapper.Utilities;
using Xunit;

namespace Ixvelor.Migrate7.InjectionMapper.Tests
{
    public class ComputerNameValidatorTests
    {
        [Theory]
        [InlineData("ab-1{}~!@#$%^&'", ValidationResult.Valid)]
        [InlineData("Lab7", ValidationResult.ValidWithUnicode)]
        [InlineData("labö٣", ValidationResult.ValidWithUnicode)]
        [InlineData("lab 7", ValidationResult.InvalidCharacters)]
        [InlineData("Ö*", ValidationResult.InvalidCharacters)]
        [InlineData("abcdefghijklmnop", ValidationResult.TooLong)]
        [InlineData("abcdefgh ijklmno", ValidationResult.TooLong)]
        public void NamesAreJudgedByLengthFirstThenByTheirWorstCharacter(string name, ValidationResult expected)
        {
            Assert.Equal(expected, name.IsValidComputerName());
        }
    }
}
