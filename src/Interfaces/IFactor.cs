/*
 * Exposes a settable order and reception pair that implementers hold.
 */
using IXRIVAN.DAL;

namespace IXRIVAN.Interfaces
{
    internal interface IFactor
    {
        ClsPishFactor Factor { get; set; }
        ClsReception Reception { get; set; }
    }
}
