using System.Linq;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;

namespace EvlaTro.Application.Busines.BaseManage
{
    /// <summary>
    /// 用户、用户组与权限
    /// </summary>
    public class RuleBLL
    {
        private readonly Repository<M_T_Rule_Master> masterRepository = new RepositoryFactory<M_T_Rule_Master>().BaseRepository();
        private readonly Repository<M_P_V_Rule_Master> masterViewRepository = new RepositoryFactory<M_P_V_Rule_Master>().BaseRepository();

        /// <summary>
        /// 用户登录：md5Password 为 MD5(密码)，库中存 MD5(DES(MD5(密码)))；失败返回 null
        /// </summary>
        public M_P_V_Rule_Master MasterLogin(string loginName, string md5Password)
        {
            string passWord = Md5Helper.MD5(DESEncrypt.Encrypt(md5Password.ToLower()).ToLower(), 32).ToLower();
            return masterViewRepository.FindList("select * from M_P_V_Rule_Master where LoginName = @loginName and PassWord = @passWord", new { loginName, passWord }).FirstOrDefault();
        }

        /// <summary>
        /// 修改用户：只写入有值的字段
        /// </summary>
        public int UpdateMaster(M_T_Rule_Master entity)
        {
            return masterRepository.Update(entity, "MasterId");
        }
    }
}
