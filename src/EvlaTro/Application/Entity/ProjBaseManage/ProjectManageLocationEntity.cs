/*
 * One map point for a project, keyed by LocationId. Because X and Y are nullable, a point can
 * exist without coordinates.
 */
namespace EvlaTro.Application.Entity.ProjBaseManage
{
    /// <summary>
    /// 项目地图标识：ProjectManageId 所属项目，X、Y 坐标
    /// </summary>
    public class ProjectManageLocationEntity
    {
        public string LocationId { get; set; }
        public string ProjectManageId { get; set; }
        public decimal? X { get; set; }
        public decimal? Y { get; set; }
    }
}
