namespace EvlaTro.Application.Entity.ItemManage
{
    public class HDEntity
    {
        public string Form_id { get; set; }
    }

    public class LDEntity
    {
        public string Form_id { get; set; }
    }

    public class SDEntity
    {
        public string Form_id { get; set; }
    }

    public class DKEntity
    {
        public string Form_id { get; set; }
    }

    public class MenuManageEntity
    {
        public string MenuManage_id { get; set; }
        public string RoleId { get; set; }
    }
}

namespace EvlaTro.Application.Entity.ItemManage.ModuleApproveVerifyData
{
}
