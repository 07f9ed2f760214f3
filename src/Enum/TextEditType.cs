/*
 * An input restriction for a text field; the zero default allows all characters.
 */
namespace IXRIVAN.Enum
{
    internal enum TextEditType
    {
        AllCharacters = 0,
        Numerical = 1,
    }
}
