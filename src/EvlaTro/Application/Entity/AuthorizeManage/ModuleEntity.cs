/*
 * Plain data holders for a function module and its buttons. A button links to its module only
 * through the shared ModuleId string.
 */
namespace EvlaTro.Application.Entity.AuthorizeManage
{
    /// <summary>
    /// 功能模块
    /// </summary>
    public class ModuleEntity
    {
        public string ModuleId { get; set; }
        public string FullName { get; set; }
        public string Icon { get; set; }
    }

    /// <summary>
    /// 模块按钮
    /// </summary>
    public class ModuleButtonEntity
    {
        public string ModuleId { get; set; }
        public string FullName { get; set; }
    }
}
