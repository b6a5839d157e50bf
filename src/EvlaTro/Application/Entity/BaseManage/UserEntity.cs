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
        public string HeadIcon { get; set; }
        public string OrganizeId { get; set; }
        public string DepartmentId { get; set; }
        public string RoleId { get; set; }
        public string DutyId { get; set; }
        public string PostId { get; set; }
        public int? State { get; set; }
    }

    /// <summary>
    /// 角色
    /// </summary>
    public class RoleEntity
    {
        public string RoleId { get; set; }
    }
}
