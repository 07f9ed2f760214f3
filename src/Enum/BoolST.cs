/*
 * A three-state flag in which zero, the default value, means unknown.
 */
namespace IXRIVAN.Enum
{
    public enum BoolST
    {
        TrueST = 1,
        FalseST = 2,
        Unknow = 0,
    }
}
