namespace EvlaTro.Application.Busines.AuthorizeManage
{
    public class PermissionBLL
    {
    }
}
