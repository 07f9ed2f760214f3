// The app's resource ids under the second name some older screens use for them
// (_Resources.Layout.Reception_Check, _Resources.Id.btn_Check_save, ...): the nested classes of Resource.
namespace IXRIVAN
{
    public partial class _Resources : Resource
    {
    }
}
