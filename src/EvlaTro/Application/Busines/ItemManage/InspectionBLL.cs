/*
 * Works on road inspection data on the database connection named "3". Masters, records and cases
 * are written with explicit SQL whose parameters bind to entity properties by name.
 * SelectInspectionMsg and SelectInspectionReport each turn a date range into inclusive spans and
 * hand them to Weeks. Weeks loads all masters and per-day record totals once and pairs every span
 * with every master.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvlaTro.Application.Entity.MessageManage;
using EvlaTro.Application.Service.SystemManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.Application.Busines.ItemManage
{
    /// <summary>
    /// 道路巡查：巡查人员、巡查记录、案件与周巡查统计（数据库链接 "3"）
    /// </summary>
    public class InspectionBLL
    {
        /// <summary>
        /// Evaluated on each access, so every method looks up the connection string again and
        /// builds a new repository with it.
        /// </summary>
        private static string Db => new DataBaseLinkService().GetDbConnection("3");

        public int InsertMaster(InspectionMasterEntity entity)
        {
            return new RepositoryFactory<InspectionMasterEntity>().BaseRepository(Db).ExecuteBySql(
                "insert into T_Inspection_Master (ID, MasterID, MasterName, Telephone, Company, CompanyCode) values (@ID, @MasterID, @MasterName, @Telephone, @Company, @CompanyCode)", entity);
        }

        public int DeleteMaster(InspectionMasterEntity entity)
        {
            return new RepositoryFactory<InspectionMasterEntity>().BaseRepository(Db).ExecuteBySql("delete from T_Inspection_Master where ID = @ID", new { entity.ID });
        }

        /// <summary>
        /// 新增巡查记录：未给 ID 时生成，未审核
        /// </summary>
        public int InsertRecord(InspectionRecordEntity entity)
        {
            // Guid.Empty marks an unset ID here, while cases use a string ID.
            if (entity.ID == Guid.Empty) entity.ID = Guid.NewGuid();
            // IsCheck is inserted as 0 whatever the entity holds; CheckRecord is what sets it to
            // 1.
            return new RepositoryFactory<InspectionRecordEntity>().BaseRepository(Db).ExecuteBySql(
                @"insert into T_Inspection_Record (ID, InspectionMasterID, InspectionDate, InspectionBegin, InspectionEnd, InspectionRoute, InspectionMileage, CaseNumber, IsCheck, GeomFromText)
                  values (@ID, @InspectionMasterID, @InspectionDate, @InspectionBegin, @InspectionEnd, @InspectionRoute, @InspectionMileage, @CaseNumber, 0, @GeomFromText)", entity);
        }

        /// <summary>
        /// 批量审核：每条记录写入审核人并置为已审核，返回更新的记录数
        /// </summary>
        public int CheckRecord(List<InspectionRecordEntity> entitys)
        {
            return new RepositoryFactory<InspectionRecordEntity>().BaseRepository(Db).ExecuteBySql("update T_Inspection_Record set Leadership = @Leadership, IsCheck = 1 where ID = @ID", entitys);
        }

        /// <summary>
        /// 新增案件：未给 ID 时生成，上传时间默认为当前时间
        /// </summary>
        public int InsertCase(InspectionCaseEntity entity)
        {
            if (entity.ID.IsEmpty()) entity.ID = Guid.NewGuid().ToString();
            if (entity.UploadDate == null) entity.UploadDate = DateTime.Now;
            return new RepositoryFactory<InspectionCaseEntity>().BaseRepository(Db).ExecuteBySql(
                "insert into T_Inspection_Case (ID, InspectionID, InspectionMasterID, UploadDate, PictureUrls) values (@ID, @InspectionID, @InspectionMasterID, @UploadDate, @PictureUrls)", entity);
        }

        /// <summary>
        /// 修改案件：只写入有值的字段
        /// </summary>
        public int UpdateCase(InspectionCaseEntity entity)
        {
            // coalesce keeps the stored value for any null parameter: with only ID and PictureUrls
            // set, the other three columns stay unchanged. A column therefore cannot be cleared to
            // NULL here.
            return new RepositoryFactory<InspectionCaseEntity>().BaseRepository(Db).ExecuteBySql(
                @"update T_Inspection_Case set InspectionID = coalesce(@InspectionID, InspectionID), InspectionMasterID = coalesce(@InspectionMasterID, InspectionMasterID),
                  UploadDate = coalesce(@UploadDate, UploadDate), PictureUrls = coalesce(@PictureUrls, PictureUrls) where ID = @ID", entity);
        }

        public int DeleteCase(InspectionCaseEntity entity)
        {
            return new RepositoryFactory<InspectionCaseEntity>().BaseRepository(Db).ExecuteBySql("delete from T_Inspection_Case where ID = @ID", new { entity.ID });
        }

        /// <summary>
        /// 各周各巡查人员是否上传巡查记录（UpState 1 已上传 / 0 未上传）；queryJson：beginDate、endDate，缺省为本周
        /// </summary>
        public IEnumerable<InspectionWeekEntity> SelectInspectionUpState(string queryJson) => SelectInspectionMsg(queryJson);

        /// <summary>
        /// 各周各巡查人员的巡查次数 InsFreq（UpState 同上）；queryJson：beginDate、endDate，缺省为本周
        /// </summary>
        public IEnumerable<InspectionWeekEntity> SelectInspectionMsg(string queryJson)
        {
            var query = queryJson.ToJObject();
            // A missing or empty beginDate means today; other values go through Convert.ToDateTime
            // in the current culture.
            DateTime begin = query["beginDate"].IsEmpty() ? DateTime.Today : Convert.ToDateTime(query["beginDate"].ToString());
            // Without endDate the range is the single week containing beginDate.
            DateTime end = query["endDate"].IsEmpty() ? begin : Convert.ToDateTime(query["endDate"].ToString());
            var weeks = new List<Tuple<DateTime, DateTime>>();
            // ((int)DayOfWeek + 6) % 7 counts days since Monday: Sunday 0 gives 6, and Wednesday 3
            // gives 2. The loop starts on the Monday of beginDate's week and adds whole
            // Monday-to-Sunday weeks until it passes endDate. A Wednesday to the following Tuesday
            // yields two weeks, and an endDate before that first Monday yields none.
            for (DateTime monday = begin.Date.AddDays(-(((int)begin.DayOfWeek + 6) % 7)); monday <= end.Date; monday = monday.AddDays(7))
                weeks.Add(Tuple.Create(monday, monday.AddDays(6)));
            return Weeks(weeks);
        }

        /// <summary>
        /// 月度周巡查报表：reportMonth（yyyy-MM）内按周（周一至周日，截至月初月末）列出各巡查人员的次数、里程与案件数
        /// </summary>
        public object SelectInspectionReport(string queryJson)
        {
            // reportMonth must be exactly yyyy-MM or ParseExact throws; last is the final day of
            // that month.
            DateTime first = DateTime.ParseExact(queryJson.ToJObject()["reportMonth"].ToString(), "yyyy-MM", CultureInfo.InvariantCulture), last = first.AddMonths(1).AddDays(-1);
            var weeks = new List<Tuple<DateTime, DateTime>>();
            // Each span starts the day after the previous one ended, so the spans cover the month
            // without gaps.
            for (DateTime day = first; day <= last; day = weeks.Last().Item2.AddDays(1))
            {
                // Adds the days left until Sunday: a Thursday (3 days after Monday) gets 3, and a
                // Sunday gets 0 and forms a one-day span.
                DateTime sunday = day.AddDays(6 - ((int)day.DayOfWeek + 6) % 7);
                // The last span is cut at the month's end, and a month starting on Saturday opens
                // with a two-day span.
                weeks.Add(Tuple.Create(day, sunday < last ? sunday : last));
            }
            // Groups follow the order in which spans first appear, so weeks stay chronological.
            // Each group sums the per-master rows of one span and keeps them in rows.
            return from t in Weeks(weeks)
                   group t by new { t.WeekBegin, t.WeekEnd } into g
                   select new { g.Key.WeekBegin, g.Key.WeekEnd, InsFreq = g.Sum(v => v.InsFreq), InspectionMileage = g.Sum(v => v.InspectionMileage), CaseNumber = g.Sum(v => v.CaseNumber), rows = g.ToList() };
        }

        /// <summary>
        /// 每个时段（起止日，含）× 每个巡查人员一行，汇总该时段内的巡查记录
        /// </summary>
        private List<InspectionWeekEntity> Weeks(List<Tuple<DateTime, DateTime>> weeks)
        {
            // Every master appears in every span, in Company then MasterName order, even with no
            // records.
            var masters = new RepositoryFactory<InspectionWeekEntity>().BaseRepository(Db).FindList("select ID as InspectionMasterID, MasterName, Company from T_Inspection_Master order by Company, MasterName");
            // Totals records per master and calendar day, storing the day in WeekBegin. The
            // exclusive upper bound is the day after the last span ends, so records with a time on
            // that day still count. weeks must not be empty, because First and Last throw on an
            // empty list.
            var days = new RepositoryFactory<InspectionWeekEntity>().BaseRepository(Db).FindList(
                @"select InspectionMasterID, date(InspectionDate) as WeekBegin, count(*) as InsFreq, coalesce(sum(InspectionMileage), 0) as InspectionMileage, coalesce(sum(CaseNumber), 0) as CaseNumber
                  from T_Inspection_Record where InspectionDate >= @begin and InspectionDate < @end group by InspectionMasterID, date(InspectionDate)",
                new { begin = weeks.First().Item1, end = weeks.Last().Item2.AddDays(1) }).ToList();
            return (from w in weeks
                    from m in masters
                    let d = days.Where(v => string.Equals(v.InspectionMasterID, m.InspectionMasterID, StringComparison.OrdinalIgnoreCase) && v.WeekBegin >= w.Item1 && v.WeekBegin <= w.Item2).ToList()
                    select new InspectionWeekEntity
                    {
                        // UpState is 1 when the span has at least one recorded day; with none, the
                        // sums are 0.
                        WeekBegin = w.Item1, WeekEnd = w.Item2, InspectionMasterID = m.InspectionMasterID, MasterName = m.MasterName, Company = m.Company,
                        InsFreq = d.Sum(v => v.InsFreq), UpState = d.Any() ? 1 : 0, InspectionMileage = d.Sum(v => v.InspectionMileage), CaseNumber = d.Sum(v => v.CaseNumber)
                    }).ToList();
        }
    }
}
