/*
 * Login transfer outcome codes; an unset value is zero, which is Network.
 */
namespace IXRIVAN.Model
{
    public enum TransferLoginError
    {
        Network = 0,
        UserPass = 1,
        Timeout = 2,
        Other = 9,
        Succes = 10,
    }
}
