/*
 * These classes are named as caches but hold no data between calls: every method goes straight to
 * UserBLL, OrganizeBLL or DepartmentBLL and returns its result unchanged.
 */
using System.Collections.Generic;
using System.Data;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Entity.BaseManage;

namespace EvlaTro.Application.Cache
{
    /// <summary>
    /// 用户数据（每次读库，保存后即可见）
    /// </summary>
    public class UserCache
    {
        private readonly UserBLL userBLL = new UserBLL();

        public IEnumerable<UserEntity> GetList() => userBLL.GetList();

        /// <summary>
        /// Department filtering is left entirely to UserBLL.GetList(departmentId); nothing is
        /// checked or narrowed here.
        /// </summary>
        public IEnumerable<UserEntity> GetList(string departmentId) => userBLL.GetList(departmentId);

        /// <summary>
        /// 用户及其部门、机构（列 userid、realname、departmentid 等）
        /// </summary>
        public DataTable GetUserDpetOrgInfoHR_UserInfo() => userBLL.GetUserDpetOrgInfo();
    }

    /// <summary>
    /// 组织机构数据
    /// </summary>
    public class OrganizeCache
    {
        /// <summary>
        /// A new OrganizeBLL is created on every call, unlike the BLLs held in fields by the other
        /// two classes.
        /// </summary>
        public IEnumerable<OrganizeEntity> GetList() => new OrganizeBLL().GetOrganizeList();
    }

    /// <summary>
    /// 部门数据
    /// </summary>
    public class DepartmentCache
    {
        private readonly DepartmentBLL departmentBLL = new DepartmentBLL();

        public IEnumerable<DepartmentEntity> GetList() => departmentBLL.GetList();

        /// <summary>
        /// The organization overload calls GetDepartmentList, a different DepartmentBLL method from
        /// the parameterless GetList.
        /// </summary>
        public IEnumerable<DepartmentEntity> GetList(string organizeId) => departmentBLL.GetDepartmentList(organizeId);
    }
}
