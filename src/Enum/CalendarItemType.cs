/*
 * A calendar entry's span, numbered one to three, so the zero default matches no member.
 */
namespace IXRIVAN.Enum
{
    internal enum CalendarItemType
    {
        Day = 1,
        Week = 2,
        Month = 3,
    }
}
