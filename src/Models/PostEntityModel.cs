/*
 * Declares the request parameter classes for the service: most inherit an application entity so
 * its fields arrive alongside two extra strings, token and macadd, while the FDMS report classes
 * inherit BaseEntity and carry their data as strings such as theme, strEntity and strChildEntitys.
 * All classes except WFProcess and ResultData declare token and macadd themselves, since no shared
 * base supplies them. The classes hold only auto-properties, with no logic or shared state.
 */
using System.Web;
using EvlaTro.Application.Entity;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Application.Entity.FlowManage;
using EvlaTro.Application.Entity.ItemManage;
using EvlaTro.Application.Entity.ItemManage.ModuleApproveVerifyData;
using EvlaTro.Application.Entity.PublicInfoManage;

namespace EvlaTro.SOA.SSO.Models
{
    /// <summary>
    /// 顺序不能变：
    ///     0、参数实体类存放在SOA/Models，参数实体类与参数实体类属性必须写注释
    ///     1、参数实体类继承匹配的SOA下实体类集合并增加token和macadd
    ///     2、首先需要先到SOA创建前端对应的参数实体类，前面统一只返回"query.errorInfo"，最后一个返回"query.entityJson"
    /// </summary>
    /// 用户
    public class User : UserEntity
    {
        /// <summary>
        /// These two properties are repeated in each class that carries them rather than inherited,
        /// so changing one means changing every class.
        /// </summary>
        public string token { get; set; }
        public string macadd { get; set; }
    }
    /// <summary>
    /// 我的目录
    /// </summary>
    public class MyFileFolder : MyFileFolderEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        /// <summary>
        /// FileId and FileType sit beside the inherited FolderId and FolderType; they carry the
        /// same names as the JSON keys EntityModel.QueryJsonToMyFileFolderEntity reads to fill
        /// FolderId and FolderType.
        /// </summary>
        public string FileId { get; set; }
        public string FileType { get; set; }
    }

    /// <summary>
    /// 角色
    /// </summary>
    public class Role : RoleEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
    }

    /// <summary>
    /// FDMS-隐患排查
    /// </summary>
    public class HD : HDEntity
    {
        /// <summary>
        /// HD, like LD, DK, Role and MenuManage, inherits the same entity type that EntityModel's
        /// matching QueryJsonTo method returns, so the request and the parsed entity share property
        /// names.
        /// </summary>
        public string token { get; set; }
        public string macadd { get; set; }
    }

    /// <summary>
    /// FDMS-冷媒充装
    /// </summary>
    public class LD : LDEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
    }

    /// <summary>
    /// FDMS-设定备案
    /// </summary>
    public class SD : BaseEntity
    {
        /// <summary>
        /// SD extends BaseEntity rather than SDEntity, so it has none of SDEntity's properties,
        /// unlike HD, LD and DK which inherit their entities.
        /// </summary>
        public string token { get; set; }
        public string macadd { get; set; }
        public string strEntity { get; set; }
    }

    /// <summary>
    /// FDMS-单位信息
    /// </summary>
    public class DK : DKEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
    }

    /// <summary>
    /// 菜单
    /// </summary>
    public class MenuManage : MenuManageEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
    }

    /// <summary>
    /// FDMS-广州市工业企业产品质量安全守法诚信档案（年度信息报告表一）
    /// </summary>
    public class L_M_GSGLYHGC : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        /// <summary>
        /// theme appears on every L_M_ report class alongside the shared pair.
        /// </summary>
        public string theme { get; set; }
        /// <summary>
        /// This class carries both strChildEntitys and strEntity, while the other report classes
        /// carry just one of the two.
        /// </summary>
        public string strChildEntitys { get; set; }
        public string strEntity { get; set; }
    }

    /// <summary>
    /// FDMS-广州市锅炉容器气瓶特种设备情况（年度信息报告表二）
    /// </summary>
    public class L_M_GLLHQK: BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string theme { get; set; }
        public string strChildEntitys { get; set; }
    }

    /// <summary>
    /// FDMS-广州市工业企业产品质量安全隐患排查治理情况（年度信息报告表三）
    /// </summary>
    public class L_M_GYJGZG : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string theme { get; set; }
        public string strChildEntitys { get; set; }
    }

    /// <summary>
    /// FDMS-广州市工业企业优秀企业情况（年度信息报告表四）
    /// </summary>
    public class L_M_GLYJWZJJY : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string theme { get; set; }
        public string strChildEntitys { get; set; }
    }

    /// <summary>
    /// FDMS-制冷设施和石化及化工等危险化学品生产储存企业隐患排查治理情况表（年度信息报告表五）
    /// </summary>
    public class L_M_ZHSSHJTQK : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string theme { get; set; }
        public string strChildEntitys { get; set; }
    }

    /// <summary>
    /// FDMS-平台管理员固化（年度信息报告表六）
    /// </summary>
    public class L_M_PTGLYHGC : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string theme { get; set; }
        public string strChildEntitys { get; set; }
    }

    /// <summary>
    /// FDMS-平台固定/巡游用户固化（年度信息报告表七）
    /// </summary>
    public class L_M_PTGXYHGC : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string theme { get; set; }
        /// <summary>
        /// Unlike most neighbouring report classes, this one takes strEntity instead of
        /// strChildEntitys.
        /// </summary>
        public string strEntity { get; set; }
    }

    /// <summary>
    /// FDMS-平台管理角色固化（年度信息报告表八）
    /// </summary>
    public class L_M_PTGLJSZK : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string theme { get; set; }
        public string strChildEntitys { get; set; }
    }

    /// <summary>
    /// 普通管理施工、协助管理，服务、设施和资产管理明细
    /// </summary>
    public class L_M_PTGSGXGLFWSSMX : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string theme { get; set; }
        public string strEntity { get; set; }
    }

    /// <summary>
    /// 强制上下线用户
    /// </summary>
    public class QL : BaseEntity
    {
        /// <summary>
        /// QL has the same members as SD: the shared pair plus strEntity.
        /// </summary>
        public string token { get; set; }
        public string macadd { get; set; }
        public string strEntity { get; set; }
    }

    /// <summary>
    /// 验证用户是否存在于其他地方登陆
    /// </summary>
    public class Process : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        /// <summary>
        /// Process and VerifiProcess declare the same four properties, so a JSON body fits either
        /// in the same way and only the type tells them apart.
        /// </summary>
        public string processId { get; set; }
        public string verificationData { get; set; }
    }

    /// <summary>
    /// 执法相关的数据验证
    /// </summary>
    public class VerifiProcess : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string processId { get; set; }
        public string verificationData { get; set; }
    }

    /// <summary>
    /// 下载系统动态库映射表
    /// </summary>
    public class Report : BaseEntity
    {
        public string token { get; set; }
        public string macadd { get; set; }
        public string buttonType { get; set; }
        public string keys { get; set; }
        public string typeNum { get; set; }
    }
    /// <summary>
    /// 修改工作流参数
    /// </summary>
    public class WFProcess : BaseEntity
    {
        /// <summary>
        /// WFProcess has no token or macadd and is the only class here holding entity objects
        /// rather than strings, so its two properties nest whole process instance and scheme
        /// entities.
        /// </summary>
        public WFProcessInstanceEntity processInstance { get; set; }
        public WFProcessSchemeEntity processScheme { get; set; }
    }
    /// <summary>
    /// 返回消息到移动端
    /// </summary>
    public class ResultData
    {

    }
}
