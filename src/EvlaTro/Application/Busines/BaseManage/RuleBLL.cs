/*
 * Backs management of users, user groups and permissions, plus login, mobile sign-up, per-user
 * management-unit codes and the per-page field display rules. Most reads go through views, while
 * writes target the M_T_Rule_* tables. Most query methods take a JSON string, and Key pulls single
 * named values out of it. Passwords go through StoredPassWord both on insert and at login, so the
 * two paths must apply the same transformation for logins to match. Link tables between users,
 * groups and actions are edited by UpdateLinks, which applies deletions before insertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Data_Class;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Application.Service.SystemManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.BaseManage
{
    /// <summary>
    /// 用户、用户组与权限
    /// </summary>
    public class RuleBLL
    {
        /// <summary>
        /// These repositories are built with the instance and shared by its methods. Repositories
        /// for M_T_Rule_GroupManager, UserEntity and M_T_Rule_Index are instead created inside the
        /// methods that use them.
        /// </summary>
        private readonly Repository<M_T_Rule_Master> masterRepository = new RepositoryFactory<M_T_Rule_Master>().BaseRepository();
        private readonly Repository<M_P_V_Rule_Master> masterViewRepository = new RepositoryFactory<M_P_V_Rule_Master>().BaseRepository();
        private readonly Repository<M_P_V_Rule_GroupManager> groupRepository = new RepositoryFactory<M_P_V_Rule_GroupManager>().BaseRepository();
        private readonly Repository<M_T_V_Rule_MasterGroup> masterGroupRepository = new RepositoryFactory<M_T_V_Rule_MasterGroup>().BaseRepository();
        private readonly Repository<M_T_V_Rule_ActionGroup> actionGroupRepository = new RepositoryFactory<M_T_V_Rule_ActionGroup>().BaseRepository();
        private readonly Repository<M_T_V_Rule_ActionMaster> actionMasterRepository = new RepositoryFactory<M_T_V_Rule_ActionMaster>().BaseRepository();
        private readonly Repository<M_T_V_Rule_Action> actionRepository = new RepositoryFactory<M_T_V_Rule_Action>().BaseRepository();
        private readonly Repository<M_T_Rule_MasterGydwbm> gydwbmRepository = new RepositoryFactory<M_T_Rule_MasterGydwbm>().BaseRepository();

        /// <summary>
        /// 用户登录：md5Password 为 MD5(密码)，库中存 MD5(DES(MD5(密码)))；失败返回 null
        /// </summary>
        public M_P_V_Rule_Master MasterLogin(string loginName, string md5Password)
        {
            // StoredPassWord lowercases the input, DES-encrypts it, lowercases that, and takes
            // Md5Helper.MD5 of it, lowercasing the result. Because of the first ToLower, an
            // uppercase or lowercase hex MD5 from the client gives the same stored value.
            string passWord = StoredPassWord(md5Password);
            // The query is an exact match on LoginName and the transformed PassWord, so the
            // incoming md5Password itself is never compared. FirstOrDefault keeps only the first
            // row if several share the login name.
            return masterViewRepository.FindList("select * from M_P_V_Rule_Master where LoginName = @loginName and PassWord = @passWord", new { loginName, passWord }).FirstOrDefault();
        }

        /// <summary>
        /// 密码的存储形式：md5Password 为 MD5(密码)
        /// </summary>
        internal static string StoredPassWord(string md5Password) => Md5Helper.MD5(DESEncrypt.Encrypt(md5Password.ToLower()).ToLower(), 32).ToLower();

        /// <summary>
        /// 修改用户：只写入有值的字段
        /// </summary>
        public int UpdateMaster(M_T_Rule_Master entity)
        {
            // No StoredPassWord transformation is applied here, unlike InsertMaster, so whatever
            // PassWord the entity carries is passed to Update as is.
            return masterRepository.Update(entity, "MasterId");
        }

        /// <summary>
        /// 新增用户：PassWord 为输入的密码，按 MasterLogin 比对的形式存储；同时建同主键的用户记录（UserEntity）
        /// </summary>
        public int InsertMaster(M_T_Rule_Master entity)
        {
            // The key is set before either insert because the same value becomes
            // UserEntity.UserId, which ties the two records together.
            entity.MasterId = Guid.NewGuid().ToString();
            // PassWord arrives as typed. Hashing it with Md5Helper.MD5 reproduces the md5Password
            // that MasterLogin receives, and StoredPassWord then gives the stored form. Example:
            // typed text p is stored as StoredPassWord(MD5(p)), the same value MasterLogin
            // computes from md5Password = MD5(p).
            entity.PassWord = StoredPassWord(Md5Helper.MD5(entity.PassWord, 32));
            // UpdateDate comes from the application clock here, while the SQL update methods below
            // use the database's now().
            entity.UpdateDate = DateTime.Now;
            int count = masterRepository.Insert(entity);
            // The UserEntity copy receives the already transformed password, LoginName as Account
            // and WhetherToEnable as State. Its insert count is not added, so the return value
            // reflects only the M_T_Rule_Master insert.
            new RepositoryFactory<UserEntity>().BaseRepository().Insert(new UserEntity { UserId = entity.MasterId, Account = entity.LoginName, RealName = entity.MasterName, Password = entity.PassWord, State = entity.WhetherToEnable });
            return count;
        }

        /// <summary>
        /// 移动端注册用户：MacAdd 按移动端登录比对的形式存储
        /// </summary>
        public int SignInMaster(M_T_Rule_Master entity)
        {
            // MacAdd goes through its own MD5, DES and MD5 chain, lowercased at each step, before
            // InsertMaster also transforms PassWord. Callers therefore pass both values as raw
            // input.
            entity.MacAdd = Md5Helper.MD5(DESEncrypt.Encrypt(Md5Helper.MD5(entity.MacAdd, 32).ToLower(), "").ToLower(), 32).ToLower();
            return InsertMaster(entity);
        }

        /// <summary>
        /// 修改用户设备物理地址（按 MasterId）
        /// </summary>
        public int UpdateMasterMacAdd(M_T_Rule_Master entity)
        {
            // The entity is the parameter object, so its MacAdd and MasterId bind to the
            // placeholders. MacAdd is written as given, without the chain that SignInMaster
            // applies.
            return masterRepository.ExecuteBySql("update M_T_Rule_Master set MacAdd = @MacAdd, UpdateDate = now() where MasterId = @MasterId", entity);
        }

        /// <summary>
        /// 修改密码（按 LoginName）：PassWord 已是存储形式
        /// </summary>
        public int UpdateUserPassword(M_T_Rule_Master entity)
        {
            // Rows are matched on LoginName, not MasterId, so every row with that login name gets
            // the new value. UpdateDate comes from the database clock.
            return masterRepository.ExecuteBySql("update M_T_Rule_Master set PassWord = @PassWord, UpdateDate = now() where LoginName = @LoginName", entity);
        }

        /// <summary>
        /// 修改用户状态：键 masterId、WhetherToEnable
        /// </summary>
        public int UpdateMasterState(string queryJson)
        {
            // The JSON is parsed here for the state and parsed again inside Key for masterId.
            JObject query = queryJson.ToJObject();
            // Casting the JToken to int? gives null when WhetherToEnable is absent, so NULL is
            // written. A value that cannot convert to an integer makes the cast throw.
            return masterRepository.ExecuteBySql("update M_T_Rule_Master set WhetherToEnable = @state, UpdateDate = now() where MasterId = @masterId", new { state = (int?)query["WhetherToEnable"], masterId = Key(queryJson, "masterId") });
        }

        /// <summary>
        /// 删除用户（其用户组、功能与管养单位关联随之删除）
        /// </summary>
        public string DeleteMasterByMasterId(string masterId) => masterRepository.Delete("MasterId", masterId).ToString();

        /// <summary>
        /// 用户分页：键 keyword 可选，匹配登录名或姓名
        /// </summary>
        public IEnumerable<M_P_V_Rule_Master> SelectAllMaster(Pagination pagination, string queryJson)
        {
            // A missing or empty keyword makes ifnull(...) = '' true, so every user is listed.
            // Otherwise it is a substring match on either column; for example, keyword ad matches
            // LoginName admin.
            return masterViewRepository.FindList("select * from M_P_V_Rule_Master where ifnull(@keyword, '') = '' or LoginName like concat('%', @keyword, '%') or MasterName like concat('%', @keyword, '%')", new { keyword = Key(queryJson, "keyword") }, pagination);
        }

        /// <summary>
        /// 用户 by 键 masterId
        /// </summary>
        public IEnumerable<M_P_V_Rule_Master> SelectAllMaster(string queryJson) => masterViewRepository.FindList("select * from M_P_V_Rule_Master where MasterId = @masterId", new { masterId = Key(queryJson, "masterId") });

        /// <summary>
        /// 用户 by 键 loginName
        /// </summary>
        public IEnumerable<M_P_V_Rule_Master> SelectAllMasterByLoginName(string queryJson) => masterViewRepository.FindList("select * from M_P_V_Rule_Master where LoginName = @loginName", new { loginName = Key(queryJson, "loginName") });

        /// <summary>
        /// Lists every group page by page, with no filter.
        /// </summary>
        public IEnumerable<M_P_V_Rule_GroupManager> SelectAllGroupManager(Pagination pagination, string queryJson) => groupRepository.FindList("select * from M_P_V_Rule_GroupManager", pagination);

        /// <summary>
        /// 用户组 by 键 groupId
        /// </summary>
        public IEnumerable<M_P_V_Rule_GroupManager> SelectAllGroupManager(string queryJson) => groupRepository.FindList("select * from M_P_V_Rule_GroupManager where GroupId = @groupId", new { groupId = Key(queryJson, "groupId") });

        /// <summary>
        /// 用户组 by 键 groupName
        /// </summary>
        public M_P_V_Rule_GroupManager SelectGroupManagerByName(string queryJson) => groupRepository.FindEntity("select * from M_P_V_Rule_GroupManager where GroupName = @groupName", new { groupName = Key(queryJson, "groupName") });

        public int InsertGroup(M_T_Rule_GroupManager entity)
        {
            // A new GUID is assigned on every call, replacing any GroupId the caller set.
            entity.GroupId = Guid.NewGuid().ToString();
            return new RepositoryFactory<M_T_Rule_GroupManager>().BaseRepository().Insert(entity);
        }

        /// <summary>
        /// The update is keyed on GroupId, so the entity must carry the existing key.
        /// </summary>
        public int UpdateGroup(M_T_Rule_GroupManager entity) => new RepositoryFactory<M_T_Rule_GroupManager>().BaseRepository().Update(entity, "GroupId");

        /// <summary>
        /// 删除用户组（其用户与功能关联随之删除）
        /// </summary>
        public string DeleteGroupByGroupId(string groupId) => new RepositoryFactory<M_T_Rule_GroupManager>().BaseRepository().Delete("GroupId", groupId).ToString();

        /// <summary>
        /// Edits the groups of one user. createMasterId is written to the CreateMasterId column of
        /// each inserted row.
        /// </summary>
        public string UpdateMasterGroupByMasterId(string masterId, string createMasterId, string insertGroupId, string deleteGroupId) => UpdateLinks("M_T_Rule_MasterGroup", "MasterId", masterId, "GroupId", insertGroupId, deleteGroupId, createMasterId);

        /// <summary>
        /// Mirror of the previous method: the group is fixed and users are added or removed, in the
        /// same M_T_Rule_MasterGroup table.
        /// </summary>
        public string UpdateMasterGroupByGroupId(string groupId, string createMasterId, string insertMasterId, string deleteMasterId) => UpdateLinks("M_T_Rule_MasterGroup", "GroupId", groupId, "MasterId", insertMasterId, deleteMasterId, createMasterId);

        /// <summary>
        /// Action links pass no createMasterId, so the null default leaves the CreateMasterId
        /// column out of the insert.
        /// </summary>
        public string UpdateActionGroupByGroupId(string groupId, string insertActionId, string deleteActionId) => UpdateLinks("M_T_Rule_ActionGroup", "GroupId", groupId, "ActionId", insertActionId, deleteActionId);

        /// <summary>
        /// Same shape as the group-action edit, but actions are linked to one user directly in
        /// M_T_Rule_ActionMaster.
        /// </summary>
        public string UpdateActionMasterByMasterId(string masterId, string insertActionId, string deleteActionId) => UpdateLinks("M_T_Rule_ActionMaster", "MasterId", masterId, "ActionId", insertActionId, deleteActionId);

        /// <summary>
        /// 关联表增删：insertIds、deleteIds 为 JSON 数组或逗号分隔的 Id（不存在的 Id 略过）；返回变动行数
        /// </summary>
        private string UpdateLinks(string table, string keyName, string keyValue, string itemName, string insertIds, string deleteIds, string createMasterId = null)
        {
            // Deletions happen first, so an id named in both lists ends up linked, because its
            // insert follows its delete. The delete statement is skipped entirely when there are
            // no ids.
            string[] deletes = Ids(deleteIds);
            // Table and column names come from the wrappers' literals and are spliced into the SQL
            // text; only keyValue and the ids are bound as parameters.
            int count = deletes.Length == 0 ? 0 : masterGroupRepository.ExecuteBySql("delete from " + table + " where " + keyName + " = @keyValue and " + itemName + " in @deletes", new { keyValue, deletes });
            // Both fragments are either empty or present together, so the column list and the
            // values list keep the same length. Example: with createMasterId c1 the statement
            // becomes insert ignore into T (K, I, CreateMasterId) values (@keyValue, @item,
            // @createMasterId).
            string columns = createMasterId == null ? "" : ", CreateMasterId", values = createMasterId == null ? "" : ", @createMasterId";
            // One parameter object per insert id is passed as a list. With insert ignore, a row
            // that collides with an existing unique key is skipped instead of raising an error.
            count += masterGroupRepository.ExecuteBySql("insert ignore into " + table + " (" + keyName + ", " + itemName + columns + ") values (@keyValue, @item" + values + ")", Ids(insertIds).Select(item => new { keyValue, item, createMasterId }).ToList());
            return count.ToString();
        }

        private static string[] Ids(string ids)
        {
            // When IsEmpty reports the input empty, an empty array comes back, which makes
            // UpdateLinks skip its delete.
            if (ids.IsEmpty()) return new string[0];
            // A leading [ (after leading whitespace) selects JSON parsing, where elements are kept
            // exactly as they are. Otherwise the text is split on commas, trimmed, and blank
            // entries dropped. Example: " a, ,b " gives a and b, while ["a",""] gives a and an
            // empty string.
            return ids.TrimStart().StartsWith("[") ? JArray.Parse(ids).Select(t => t.ToString()).ToArray() : ids.Split(',').Select(t => t.Trim()).Where(t => t != "").ToArray();
        }

        private static string Key(string queryJson, string name) => queryJson.ToJObject()[name]?.ToString();

        /// <summary>
        /// Every user-group link from the view, unfiltered.
        /// </summary>
        public IEnumerable<M_T_V_Rule_MasterGroup> SelectAllMasterGroup() => masterGroupRepository.FindList("select * from T_V_Rule_MasterGroup");

        /// <summary>
        /// 用户-用户组 by 键 groupId
        /// </summary>
        public IEnumerable<M_T_V_Rule_MasterGroup> SelectAllMasterGroup(string queryJson) => masterGroupRepository.FindList("select * from T_V_Rule_MasterGroup where GroupId = @groupId", new { groupId = Key(queryJson, "groupId") });

        /// <summary>
        /// 用户-用户组 by 键 masterId
        /// </summary>
        public IEnumerable<M_T_V_Rule_MasterGroup> SelectAllMasterGroupByMasterId(string queryJson) => masterGroupRepository.FindList("select * from T_V_Rule_MasterGroup where MasterId = @masterId", new { masterId = Key(queryJson, "masterId") });

        /// <summary>
        /// Every group-action link from the view, unfiltered.
        /// </summary>
        public IEnumerable<M_T_V_Rule_ActionGroup> SelectAllActionGroup() => actionGroupRepository.FindList("select * from T_V_Rule_ActionGroup");

        /// <summary>
        /// 功能-用户组 by 键 groupId
        /// </summary>
        public IEnumerable<M_T_V_Rule_ActionGroup> SelectAllActionGroup(string queryJson) => actionGroupRepository.FindList("select * from T_V_Rule_ActionGroup where GroupId = @groupId", new { groupId = Key(queryJson, "groupId") });

        /// <summary>
        /// Every user-action link from the view, unfiltered.
        /// </summary>
        public IEnumerable<M_T_V_Rule_ActionMaster> SelectAllActionMaster() => actionMasterRepository.FindList("select * from T_V_Rule_ActionMaster");

        /// <summary>
        /// 功能-用户 by 键 masterId
        /// </summary>
        public IEnumerable<M_T_V_Rule_ActionMaster> SelectAllActionMaster(string queryJson) => actionMasterRepository.FindList("select * from T_V_Rule_ActionMaster where MasterId = @masterId", new { masterId = Key(queryJson, "masterId") });

        /// <summary>
        /// Every action from the view, unfiltered.
        /// </summary>
        public IEnumerable<M_T_V_Rule_Action> SelectAllAction() => actionRepository.FindList("select * from T_V_Rule_Action");

        /// <summary>
        /// 用户的功能 by 键 masterId：直接授予的与所在用户组授予的
        /// </summary>
        public IEnumerable<M_T_V_Rule_Action> SelectAllActionByMasterId(string queryJson)
        {
            // The outer in over a union of direct grants and grants through any of the user's
            // groups returns an action once, even when it is granted both ways.
            return actionRepository.FindList("select * from T_V_Rule_Action where ActionId in (select ActionId from M_T_Rule_ActionMaster where MasterId = @masterId union select ag.ActionId from M_T_Rule_ActionGroup ag join M_T_Rule_MasterGroup mg on mg.GroupId = ag.GroupId where mg.MasterId = @masterId)", new { masterId = Key(queryJson, "masterId") });
        }

        /// <summary>
        /// 首页字段显示规则所在库：键 theme（省略或无此连接时为默认连接）
        /// </summary>
        private static Repository<M_T_Rule_Index> IndexRepository(string queryJson) => new RepositoryFactory<M_T_Rule_Index>().BaseRepository(new DataBaseLinkService().GetDbConnection(Key(queryJson, "theme")));

        /// <summary>
        /// 保存首页字段显示规则：键 theme、IndexName、PropertyType、EnabledStatus（同一页面同一字段只存一条）
        /// </summary>
        public int SaveFormRuleIndex(string queryJson)
        {
            // Parameters are bound from queryJson deserialized to M_T_Rule_Index, so the JSON
            // property names must correspond to IndexName, PropertyType and EnabledStatus; theme
            // only selects the database. When the insert collides with an existing unique key, on
            // duplicate key update changes just EnabledStatus.
            return IndexRepository(queryJson).ExecuteBySql("insert into M_T_Rule_Index (IndexName, PropertyType, EnabledStatus) values (@IndexName, @PropertyType, @EnabledStatus) on duplicate key update EnabledStatus = @EnabledStatus", queryJson.ToObject<M_T_Rule_Index>());
        }

        /// <summary>
        /// 首页字段显示规则：键 theme，IndexName 可选
        /// </summary>
        public IEnumerable<M_T_Rule_Index> GetRuleIndexType(string queryJson)
        {
            // The key is read as IndexName with that exact casing, since JObject lookups are
            // case-sensitive. A missing or empty value returns every rule.
            return IndexRepository(queryJson).FindList("select * from M_T_Rule_Index where ifnull(@indexName, '') = '' or IndexName = @indexName", new { indexName = Key(queryJson, "IndexName") });
        }

        /// <summary>
        /// 用户的管养单位编码 by 键 masterId
        /// </summary>
        public IEnumerable<M_T_Rule_MasterGydwbm> SelectGydwbmByMasterId(string queryJson) => gydwbmRepository.FindList("select * from M_T_Rule_MasterGydwbm where MasterId = @masterId order by Gydwbm", new { masterId = Key(queryJson, "masterId") });

        /// <summary>
        /// 保存用户的管养单位编码：键 masterId、gydwbm（JSON 数组或逗号分隔），整体替换
        /// </summary>
        public int SaveFormGydwbmWithMasterId(string queryJson)
        {
            // masterId is read once and reused for the delete and for every inserted row.
            string masterId = Key(queryJson, "masterId");
            // All existing codes for the user are removed first, so an absent or empty gydwbm
            // leaves the user with none.
            gydwbmRepository.ExecuteBySql("delete from M_T_Rule_MasterGydwbm where MasterId = @masterId", new { masterId });
            // The returned count comes only from the insert. With insert ignore, a repeated code
            // that collides with the table's unique key is skipped.
            return gydwbmRepository.ExecuteBySql("insert ignore into M_T_Rule_MasterGydwbm (MasterId, Gydwbm) values (@MasterId, @Gydwbm)", Ids(Key(queryJson, "gydwbm")).Select(g => new M_T_Rule_MasterGydwbm { MasterId = masterId, Gydwbm = g }).ToList());
        }
    }
}
