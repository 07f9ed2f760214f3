/*
 * A two-state load flag; the zero default matches neither named member.
 */
namespace IXRIVAN.Enum
{
    internal enum DataLoadState
    {
        Updating = 1,
        NotUpdating = 2,
    }
}
