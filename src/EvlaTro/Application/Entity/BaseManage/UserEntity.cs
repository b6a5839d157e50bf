namespace EvlaTro.Application.Entity.BaseManage
{
    /// <summary>
    /// 用户
    /// </summary>
    public class UserEntity
    {
        public string UserId { get; set; }
        public string Account { get; set; }
        public string RealName { get; set; }
        public string Password { get; set; }
        public string Signature { get; set; }
    }

    /// <summary>
    /// 角色
    /// </summary>
    public class RoleEntity
    {
        public string RoleId { get; set; }
    }
}
