namespace EvlaTro.Application.Busines.BaseManage
{
    public class DepartmentBLL
    {
    }
}
