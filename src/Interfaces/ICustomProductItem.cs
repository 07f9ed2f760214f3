/*
 * Implementers receive a single ClsPishfactorDetails item through SetCustomProduct.
 */
using IXRIVAN.DAL;

namespace IXRIVAN.Interfaces
{
    internal interface ICustomProductItem
    {
        void SetCustomProduct(ClsPishfactorDetails item);
    }
}
