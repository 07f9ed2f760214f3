/*
 * Numbers seventeen customer columns with consecutive values 0 to 16, so casting a member to int
 * gives a gap-free, zero-based position.
 */
namespace IXRIVAN.Activities
{
    internal enum CustomerEditColumn
    {
        Mobile1 = 0,
        Mobile2 = 1,
        Telephone1 = 2,
        Telephone2 = 3,
        Fax = 4,
        FaceImage = 5,
        SignatureImage = 6,
        Address1 = 7,
        Address2 = 8,
        PostalCode = 9,
        Email = 10,
        Description = 11,
        Account1 = 12,
        Account2 = 13,
        Card1 = 14,
        Card2 = 15,
        Location = 16
    }
}
