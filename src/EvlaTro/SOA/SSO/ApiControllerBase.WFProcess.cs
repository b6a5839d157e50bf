/*
 * Adds workflow status to a DataTable of business rows. It collects the distinct key values,
 * fetches all process instances for them in one query ordered newest first, keeps the first one
 * per key, and copies three fields onto each matching row.
 */
using System.Data;
using System.Linq;
using EvlaTro.Application.Entity.FlowManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.SOA.SSO
{
    public abstract partial class ApiControllerBase
    {
        /// <summary>
        /// 为列表附加流程状态：按 keyColumn 的值找对应业务的最新流程实例，填入 ProcessId、ActivityName、IsFinish 三列
        /// </summary>
        protected DataTable SetWFProcess(string keyColumn, DataTable table)
        {
            // The table must not already have these columns, because DataColumnCollection.Add
            // throws on a duplicate name.
            table.Columns.Add("ProcessId", typeof(string));
            table.Columns.Add("ActivityName", typeof(string));
            table.Columns.Add("IsFinish", typeof(int));
            var keys = table.Rows.Cast<DataRow>().Select(r => r[keyColumn].ToString()).Distinct().ToList();
            // An empty table is returned with the new columns but without running the query.
            if (keys.Count == 0) return table;
            // Dapper expands @keys into an IN list. Ordering by CreateDate descending makes First
            // the latest instance for each key.
            var processes = new RepositoryFactory<WFProcessInstanceEntity>().BaseRepository()
                .FindList("select * from WFProcessInstanceEntity where KeyValue in @keys order by CreateDate desc", new { keys })
                .GroupBy(p => p.KeyValue).ToDictionary(g => g.Key, g => g.First());
            foreach (DataRow row in table.Rows)
            {
                // Rows with no instance keep DBNull in all three new columns.
                if (!processes.TryGetValue(row[keyColumn].ToString(), out var process)) continue;
                row["ProcessId"] = process.ProcessId;
                row["ActivityName"] = process.ActivityName;
                row["IsFinish"] = (object)process.IsFinish ?? System.DBNull.Value;
            }
            return table;
        }
    }
}
