/*
 * Outcomes of computer name validation: two accepting, two rejecting.
 */
namespace Ixvelor.Migrate7.InjectionMapper.Utilities
{
    public enum ValidationResult
    {
        Valid,
        ValidWithUnicode,
        TooLong,
        InvalidCharacters
    }
}
