/*
 * The layout of a list view; the zero default is the plain list, followed by two grid sizes.
 */
namespace IXRIVAN.ViewAux
{
    internal enum ViewMode
    {
        List = 0,
        GridSmall = 1,
        GridLarge = 2,
    }
}
