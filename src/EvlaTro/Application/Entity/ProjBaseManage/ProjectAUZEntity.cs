/*
 * One grant row pairing a user id with a project id, both as text, plus its own key.
 */
namespace EvlaTro.Application.Entity.ProjBaseManage
{
    /// <summary>
    /// 项目授权：用户可见的项目
    /// </summary>
    public class ProjectAUZEntity
    {
        public string ProjectAUZId { get; set; }
        public string UserId { get; set; }
        public string ProjectManageID { get; set; }
    }
}
