/*
 * Provides home-page figures: project counts per category through ProjBLL.Sum with a null
 * queryJson, the three unfinished projects with the highest Jhtz, and process-instance counts,
 * where IsFinish values other than 0 and 1 count only in the total Zs.
 */
using System.Collections.Generic;
using System.Data;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 首页图表：项目（ProjEntity）与流程实例（WFProcessInstanceEntity）的数量
    /// </summary>
    public class ProjectManageBLL
    {
        /// <summary>
        /// The same repository also runs the WFProcessInstanceEntity count, since FindTable returns
        /// whatever columns the text selects.
        /// </summary>
        private readonly Repository<ProjEntity> repository = new RepositoryFactory<ProjEntity>().BaseRepository();

        /// <summary>
        /// 各项目类别的项目数、已完工数与未完工数
        /// </summary>
        public DataTable GetProjectManageNum() => new ProjBLL().Sum("p.ProjType, " + ProjBLL.Completion, "p.ProjType", null);

        /// <summary>
        /// 计划投资最多的三个在建（未完工）项目
        /// </summary>
        public IEnumerable<ProjEntity> GetChildProjectManageTop3Ing() => repository.FindList("select * from ProjEntity where Wcrq is null order by Jhtz desc limit 3");

        /// <summary>
        /// 流程实例总数、未结束数与已结束数
        /// </summary>
        public DataTable GetPreProcessNum() => repository.FindTable("select count(*) Zs, count(case when IsFinish = 0 then 1 end) Wjs, count(case when IsFinish = 1 then 1 end) Yjs from WFProcessInstanceEntity");
    }
}
