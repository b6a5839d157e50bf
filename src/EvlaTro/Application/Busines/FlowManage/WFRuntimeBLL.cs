/*
 * Lists and counts workflow instances for the current operator. Pending ones are still open and
 * have the operator in MakerList; handled ones have an operation history entry by the operator.
 * Paged lists and counts share the same SQL text and the same @userId parameter.
 */
using System;
using System.Collections.Generic;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.FlowManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.FlowManage
{
    /// <summary>
    /// 流程运行：当前用户的待办（未结束且当前环节待办人含本人）与已办（本人办理过）
    /// </summary>
    public class WFRuntimeBLL
    {
        private readonly Repository<WFProcessInstanceEntity> repository = new RepositoryFactory<WFProcessInstanceEntity>().BaseRepository();
        /// <summary>
        /// find_in_set matches one item of a comma-separated list, so MakerList "u1,u2" matches
        /// user u2 but not u.
        /// </summary>
        private const string ToMeBefore = "select * from WFProcessInstanceEntity where IsFinish = 0 and find_in_set(@userId, MakerList)";
        /// <summary>
        /// exists returns each instance once even when the operator acted on it several times.
        /// </summary>
        private const string ToMeAfter = "select * from WFProcessInstanceEntity i where exists (select 1 from WFProcessOperationHistory h where h.ProcessId = i.ProcessId and h.CreateUserId = @userId)";

        private static object User() => new { userId = OperatorProvider.Provider.Current().UserId };
        /// <summary>
        /// Wraps the query as a derived table and reads the single count from the first cell.
        /// </summary>
        private int Count(string sql) => Convert.ToInt32(repository.FindTable("select count(*) from (" + sql + ") t", User()).Rows[0][0]);

        public IEnumerable<WFProcessInstanceEntity> GetToMeBeforePageList(Pagination pagination, string queryJson) => repository.FindList(ToMeBefore, User(), pagination);
        public int GetToMeBeforeListNumber(string queryJson) => Count(ToMeBefore);
        public IEnumerable<WFProcessInstanceEntity> GetToMeAfterPageList(Pagination pagination, string queryJson) => repository.FindList(ToMeAfter, User(), pagination);
        public int GetToMeAfterListNumber(string queryJson) => Count(ToMeAfter);
    }
}
