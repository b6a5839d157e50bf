/*
 * Handles user rows: lookups by department, organization and role, counts, a CSV export, and
 * saving. SaveForm converts a password with RuleBLL.StoredPassWord on insert and drops it on
 * update. RevisePassword writes the converted value both to the user row and to the login account
 * whose MasterId equals the user id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.BaseManage
{
    /// <summary>
    /// 用户：主键与登录账户 MasterId 相同的用户，其密码随登录账户一同修改
    /// </summary>
    public class UserBLL
    {
        private readonly Repository<UserEntity> repository = new RepositoryFactory<UserEntity>().BaseRepository();

        public IEnumerable<UserEntity> GetList() => repository.FindList("select * from UserEntity");

        public IEnumerable<UserEntity> GetList(string departmentId) => repository.FindList("select * from UserEntity where DepartmentId = @departmentId", new { departmentId });

        /// <summary>
        /// 机构下的用户分页（queryJson 的 OrganizeId）
        /// </summary>
        public IEnumerable<UserEntity> GetPageListByOrganizeId(Pagination pagination, string queryJson)
        {
            // OrganizeId is read from the JSON filter text, so queryJson must parse as a JSON
            // object.
            string organizeId = (string)queryJson.ToJObject()["OrganizeId"];
            return repository.FindList("select * from UserEntity where OrganizeId = @organizeId", new { organizeId }, pagination);
        }

        public UserEntity GetEntity(string keyValue) => repository.FindEntity("select * from UserEntity where UserId = @keyValue", new { keyValue });

        /// <summary>
        /// 账户是否已被其他用户使用
        /// </summary>
        public bool ExistAccount(string account, string keyValue)
        {
            // A null keyValue, as for a new user, becomes an empty string. Compared with NULL,
            // UserId <> @keyValue would never be true and no clash would be found. Compared with
            // an empty string, every existing holder of the account counts.
            return repository.FindEntity("select * from UserEntity where Account = @account and UserId <> @keyValue", new { account, keyValue = keyValue ?? "" }) != null;
        }

        /// <summary>
        /// 导出全部用户（不含密码）：当前请求的附件 UserList.csv
        /// </summary>
        public IEnumerable<UserEntity> GetExportList()
        {
            var list = repository.FindList("select * from UserEntity order by Account");
            var table = list.AsDataTable();
            // The Password column is dropped from the table before it is written, so the CSV has
            // no password column.
            table.Columns.Remove("Password");
            FileDownHelper.ExportCsv(table, "UserList.csv");
            return list;
        }

        /// <summary>
        /// 机构、部门下属于该角色的用户主键（逗号分隔）
        /// </summary>
        public string GetCompanyAndDepartment(string organizeId, string departmentId, string roleId)
        {
            // A user qualifies only through a relation row of the role category that points at
            // roleId. The user must also match both the organization and the department.
            var users = repository.FindList("select u.* from UserEntity u join UserRelationEntity r on r.UserId = u.UserId and r.Category = @category and r.ObjectId = @roleId where u.OrganizeId = @organizeId and u.DepartmentId = @departmentId",
                new { category = (int)AuthorizeTypeEnum.Role, roleId, organizeId, departmentId });
            // Ids are joined with commas: users A and B give "A,B", and no match gives an empty
            // string.
            return string.Join(",", users.Select(t => t.UserId));
        }

        public DataTable GetUserNum() => repository.FindTable("select count(*) as UserNum from UserEntity");

        /// <summary>
        /// The left join keeps organizations without users, and count(u.UserId) skips the NULLs, so
        /// those rows show 0.
        /// </summary>
        public DataTable GetUserNumByOrganize() => repository.FindTable("select o.OrganizeId, o.FullName, count(u.UserId) as UserNum from OrganizeEntity o left join UserEntity u on u.OrganizeId = o.OrganizeId group by o.OrganizeId, o.FullName");

        /// <summary>
        /// 用户及其部门、机构名称
        /// </summary>
        public DataTable GetUserDpetOrgInfo() => repository.FindTable("select u.UserId, u.RealName, u.Account, u.DepartmentId, d.FullName as DepartmentName, u.OrganizeId, o.FullName as OrganizeName from UserEntity u left join DepartmentEntity d on d.DepartmentId = u.DepartmentId left join OrganizeEntity o on o.OrganizeId = u.OrganizeId");

        public void RemoveForm(string keyValue) => repository.Delete("UserId", keyValue);

        public void UpdateEntity(UserEntity entity) => repository.Update(entity, "UserId");

        /// <summary>
        /// 保存：keyValue 为空时新增（密码按登录密码的方式存储），否则修改（不改密码）；返回主键
        /// </summary>
        public string SaveForm(string keyValue, UserEntity entity)
        {
            if (string.IsNullOrEmpty(keyValue))
            {
                entity.UserId = Guid.NewGuid().ToString();
                // Only a non-empty password is converted; an empty or null one is inserted as it
                // is.
                if (!string.IsNullOrEmpty(entity.Password)) entity.Password = RuleBLL.StoredPassWord(entity.Password);
                // A missing State defaults to 1, which UpdateState documents as enabled.
                entity.State = entity.State ?? 1;
                repository.Insert(entity);
            }
            else
            {
                entity.UserId = keyValue;
                // The password sent with the form is discarded, so an edit here does not set it;
                // passwords change through RevisePassword.
                entity.Password = null;
                repository.Update(entity, "UserId");
            }
            return entity.UserId;
        }

        /// <summary>
        /// 重置密码（password 为 MD5(密码)）
        /// </summary>
        public void SaveRevisePassword(string keyValue, string password) => RevisePassword(keyValue, password);

        /// <summary>
        /// 修改密码（password 为 MD5(密码)）：用户与同主键的登录账户一同修改
        /// </summary>
        public void RevisePassword(string userId, string password)
        {
            // The stored form is computed once so the user row and the login account receive the
            // same value.
            string stored = RuleBLL.StoredPassWord(password);
            repository.Update(new UserEntity { UserId = userId, Password = stored }, "UserId");
            new RuleBLL().UpdateMaster(new M_T_Rule_Master { MasterId = userId, PassWord = stored });
        }

        /// <summary>
        /// 0 禁用，1 启用
        /// </summary>
        public void UpdateState(string keyValue, int state) => repository.Update(new UserEntity { UserId = keyValue, State = state }, "UserId");
    }
}
