/*
 * Payment targets numbered from one, so the zero default matches no member.
 */
namespace IXRIVAN.Enum
{
    internal enum PaymentType
    {
        Persons = 1,
        Cost = 2,
        Withdraw = 3,
    }
}
