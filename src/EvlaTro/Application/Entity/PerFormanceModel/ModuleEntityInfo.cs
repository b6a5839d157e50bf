/*
 * Describes one mobile module by numeric id, name and icon, and adds two integer permission flags
 * for it.
 */
namespace EvlaTro.Application.Entity.PerFormanceModel
{
    /// <summary>
    /// 移动端模块权限：subAdd 可新增，subReport 可上报
    /// </summary>
    public class ModuleEntityInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public int subAdd { get; set; }
        public int subReport { get; set; }
    }
}
