/*
 * Serves HTTP endpoints for inspection masters, inspection records, the cases filed under records,
 * a weekly report and code and route lookups. Every action takes a single JSON string named
 * queryJson and first runs CheckQueryParams. Only an empty response from that check lets the work
 * go on; otherwise that response is returned unchanged. Reads mostly build SQL text and run it
 * through RepositoryFactory on the connection that DataBaseLinkService returns for an id. Writes
 * and grouped queries go through the shared InspectionBLL field. Any exception is caught and
 * returned as an Error carrying its message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.ItemManage;
using EvlaTro.Application.Busines.SystemManage;
using EvlaTro.Application.Busines.TableStructure;
using EvlaTro.Application.Cache;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.LogManage;
using EvlaTro.Application.Entity.MessageManage;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.Application.Entity.SystemManage;
using System.IO;
using EvlaTro.Application.Service.SystemManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.WebControl;
using EvlaTro.Application.Service.BasisManage;
using EvlaTro.Util.Extension;
using EvlaTro.SOA.SSO.Models.InspectionManage;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// Each action wraps its work in try/catch and returns Success or Error responses. A failing
    /// query, parse or file step therefore produces an error response, not an unhandled exception.
    /// </summary>
    public class InspectionController : ApiControllerBase
    {
        #region 巡检单位

        /// <summary>
        /// Returns one page of masters, filtered on any of MasterName and Telephone given in
        /// queryJson, with timing and paging figures.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetMasterPageListJson(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    Stopwatch sw = CommonHelper.TimerStart();

                    // The page settings are read from the same queryJson that carries the filters.
                    Pagination pagination = GetQueryPagination(queryJson);

                    var jEntity = queryJson.ToJObject();
                    var MasterName = jEntity["MasterName"];
                    var Telephone = jEntity["Telephone"];

                    // The constant "1 = 1" lets every optional filter below be added as " and
                    // ...", whichever ones are present.
                    string strSql = @"select * from T_Inspection_Master where 1 = 1 ";
                    if (!MasterName.IsEmpty())
                    {
                        // Both filters are exact matches. SqlEscape doubles single quotes, so a
                        // name a'b is sent as 'a''b'.
                        strSql += @" and MasterName =  '" + SqlEscape(MasterName?.ToString()) + "'";
                    }
                    if (!Telephone.IsEmpty())
                    {
                        strSql += @" and Telephone =  '" + SqlEscape(Telephone?.ToString()) + "'";
                    }

                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("3");//获取数据库链接
                    // Initializers run in the order written. rows is queried before total, page
                    // and records are read from pagination, so moving rows below them would read
                    // pagination before the query runs.
                    var data = new
                    {
                        rows = new RepositoryFactory<InspectionMasterEntity>().BaseRepository(databaseLinkEntity.DbConnection).FindList(strSql, pagination),
                        total = pagination.total,
                        page = pagination.page,
                        records = pagination.records,
                        costtime = CommonHelper.TimerEnd(sw)
                    };

                    return Success("请求成功！", data);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// Returns one master by ID, with per-master figures computed from its inspection records
        /// joined in.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetMaster(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var jEntity = queryJson.ToJObject();
                    // A missing or empty ID fails here, before any SQL is built.
                    if (jEntity["ID"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }

                    // Subquery b groups T_Inspection_Record by InspectionMasterID. It adds the day
                    // span between the earliest and latest InspectionDate and the sum of
                    // CaseNumber. It adds the total and the largest per-record minutes between
                    // InspectionBegin and InspectionEnd, plus the summed mileage. Drzcrq is the
                    // earliest date whose record has that largest duration. For example, records
                    // of 90 and 150 minutes give a total of 240 and a largest of 150. The left
                    // join keeps a master with no records, with those columns null.
                    string strSql = @"select * from T_Inspection_Master a left join 
                                        (
                                        select InspectionMasterID, DATEDIFF(DAY, MIN(InspectionDate), MAX(InspectionDate)) as Xcts, SUM(CaseNumber) as Ajsl
                                                   , SUM(DATEDIFF(MINUTE, InspectionBegin, InspectionEnd)) as Xczsc, SUM(InspectionMileage) as Xczlc,
                                                   MAX(DATEDIFF(MINUTE, InspectionBegin, InspectionEnd)) as Drzc,
                                                   (select MIN(InspectionDate) from T_Inspection_Record where InspectionMasterID = r.InspectionMasterID and DATEDIFF(MINUTE, InspectionBegin, InspectionEnd) =
                                                   (select MAX(DATEDIFF(MINUTE, InspectionBegin, InspectionEnd)) from T_Inspection_Record where InspectionMasterID = r.InspectionMasterID)) as Drzcrq
                                                   from T_Inspection_Record r group by InspectionMasterID) b
                                on a.ID = b.InspectionMasterID where a.ID = '{0}'";

                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("3");//获取数据库链接
                    var data = new RepositoryFactory<InspectionMasterEntity>().BaseRepository(databaseLinkEntity.DbConnection).FindList(string.Format(strSql, SqlEscape(jEntity["ID"].ToString())));
                    // If the query returns more than one row, Single throws; the catch block then
                    // turns that into an Error response.
                    if (data.Count() > 0)
                    {
                        InspectionMasterEntity result = data.Single();
                        return Success("请求成功！", result);
                    }
                    else
                    {
                        return Error("请求失败！", "查询无结果！");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Looks up a master by MasterID, not by ID. Unlike GetMaster, finding no row is a Success
        /// with null data, not an Error.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetMasterByMasterID(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var jEntity = queryJson.ToJObject();
                    if (jEntity["MasterID"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }

                    string strSql = @"select * from T_Inspection_Master where MasterID = '" + SqlEscape(jEntity["MasterID"]?.ToString()) + "'";

                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("3");//获取数据库链接
                    var data = new RepositoryFactory<InspectionMasterEntity>().BaseRepository(databaseLinkEntity.DbConnection).FindList(strSql);
                    if (data.Count() > 0)
                    {
                        InspectionMasterEntity result = data.Single();
                        return Success("请求成功！", result);
                    }
                    else
                    {
                        return Success("请求成功！", null);
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Creates a master from the JSON fields and returns the stored entity, including its new
        /// ID.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage InsertMaster(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var entity = queryJson.ToObject<InspectionMasterEntity>();
                    // Any ID sent in the JSON is replaced, so the server always assigns the key.
                    // The entity returned on success tells the caller that key.
                    entity.ID = Guid.NewGuid(); //用户ID

                    // Success requires the business layer to report exactly one affected row; any
                    // other count is an Error.
                    if (this.bll.InsertMaster(entity) == 1)
                    {
                        return Success("插入成功。", entity);
                    }
                    else
                    {
                        return Error("插入失败。");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Deletes the master described by the JSON. It succeeds only when the business layer
        /// reports exactly one row.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage DelMaster(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var entity = queryJson.ToObject<InspectionMasterEntity>();
                    if (this.bll.DeleteMaster(entity) == 1)
                    {
                        return Success("删除成功。");
                    }
                    else
                    {
                        return Error("删除失败。");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Groups the business layer's rows by their WeekBegin/WeekEnd pair. Each group keeps its
        /// rows, so the client gets one entry per distinct week range.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage SelectInspectionUpState(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var data = from t in bll.SelectInspectionUpState(queryJson)
                               group t by new { t.WeekBegin, t.WeekEnd } into g
                               select new { WeekBegin = g.Key.WeekBegin, WeekEnd= g.Key.WeekEnd, rows = g.ToList() };

                    return Success("请求成功！", data);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Groups rows by week range like SelectInspectionUpState and adds counts per group.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage SelectInspectionMsg(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    // individual counts the rows in a group and count sums InsFreq.
                    // individualCount and individualZeroCount count rows with InsFreq above zero
                    // and equal to zero. For InsFreq values 3, 0 and 2 that gives 3, 5, 2 and 1. A
                    // negative InsFreq would be counted in neither of the last two.
                    var data = from t in bll.SelectInspectionMsg(queryJson)
                               group t by new { t.WeekBegin, t.WeekEnd } into g
                               select new { WeekBegin = g.Key.WeekBegin, WeekEnd = g.Key.WeekEnd, individual = g.Count(), count = g.Sum(v => v.InsFreq), individualCount = g.Count(v => v.InsFreq > 0), individualZeroCount = g.Count(v => v.InsFreq == 0), rows = g.ToList() };

                    return Success("请求成功！", data);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion

        #region  巡检记录
        /// <summary>
        /// Returns one page of inspection records, each with its master's Company and MasterName
        /// and the Tbdw2 and Tbdw3 found through the master's CompanyCode.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetRecordPageListJson(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    Stopwatch sw = CommonHelper.TimerStart();

                    Pagination pagination = GetQueryPagination(queryJson);

                    var jEntity = queryJson.ToJObject();
                    var InspectionDate = jEntity["InspectionDate"];
                    var InspectionMasterID = jEntity["InspectionMasterID"];
                    var IsCheck = jEntity["IsCheck"];
                    var CompanyCode = jEntity["CompanyCode"];

                    string strSql = @"select a.*,b.Company,b.MasterName,c.Tbdw2,c.Tbdw3 from T_Inspection_Record a 
                                        left join T_Inspection_Master b on a.InspectionMasterID = b.ID 
										left join T_Bas_MaintainDepart c on b.CompanyCode = c.Dqbh where 1 = 1 ";
                    if (!InspectionDate.IsEmpty())
                    {
                        // Style 23 renders the column as yyyy-MM-dd, and the input is cut to the
                        // same form. Any time of day on the requested date therefore matches.
                        // Input that Convert.ToDateTime cannot parse throws and ends in the catch
                        // block.
                        strSql += @" and Convert(varchar(10),a.InspectionDate,23) = '" + Convert.ToDateTime(InspectionDate).ToString("yyyy-MM-dd") + @"'";
                    }
                    if (!InspectionMasterID.IsEmpty())
                    {
                        strSql += @" and a.InspectionMasterID = '" + SqlEscape(InspectionMasterID?.ToString()) + "'";
                    }
                    if (!IsCheck.IsEmpty())
                    {
                        strSql += @" and a.IsCheck = '" + SqlEscape(IsCheck?.ToString()) + "'";
                    }
                    if (!CompanyCode.IsEmpty())
                    {
                        // CompanyCode filters on the master's column b, not on the record table.
                        strSql += @" and b.CompanyCode = '" + SqlEscape(CompanyCode?.ToString()) + "'";
                    }

                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("3");//获取数据库链接
                    var data = new
                    {
                        rows = new RepositoryFactory<InspectionRecordEntity>().BaseRepository(databaseLinkEntity.DbConnection).FindList(strSql, pagination),
                        total = pagination.total,
                        page = pagination.page,
                        records = pagination.records,
                        costtime = CommonHelper.TimerEnd(sw)
                    };

                    return Success("请求成功！", data);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Returns a page of rows from the inspection record view, each row carrying its cases in
        /// children.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    Stopwatch sw = CommonHelper.TimerStart();

                    Pagination pagination = GetQueryPagination(queryJson);

                    var jEntity = queryJson.ToJObject();
                    var XCR = jEntity["XCR"];
                    var XCRQ = jEntity["XCRQ"];
                    var XCLX = jEntity["XCLX"];
                    var IsCheck = jEntity["IsCheck"];//2020/6/1 维护部用户增加审核筛选
                    
                    // Dqbh of the logged-in operator drives the scope filter further down.
                    var tbdw = OperatorProvider.Provider.Current().Dqbh;//登录用户单位

                    // The view is named with its database and schema, so it is read through the
                    // connection "3" like the other tables.
                    string strSql = @"select * from DB_View_Highways.dbo.T_V_Inspection_Record where 1 = 1 ";

                    if (!XCRQ.IsEmpty())
                    {
                        strSql += @" and Convert(varchar(10),InspectionDate,23) = '" + Convert.ToDateTime(XCRQ).ToString("yyyy-MM-dd") + @"'";
                    }
                    if (!XCR.IsEmpty())
                    {
                        // Inspector name and route are substring matches through like '%...%'. The
                        // date and IsCheck filters are exact.
                        strSql += @" and MasterName like '%" + SqlEscape(XCR?.ToString()) + "%'";
                    }
                    if (!XCLX.IsEmpty())
                    {
                        strSql += @" and InspectionRoute like '%" + SqlEscape(XCLX?.ToString()) + "%'";
                    }
                    if (!IsCheck.IsEmpty())
                    {
                        strSql += @" and IsCheck = '" + SqlEscape(IsCheck?.ToString()) + "'";
                    }
                    //只能查看到自己维护部管辖数据
                    if (!tbdw.IsEmpty() && !tbdw.Equals("230000")) //非省级用户
                    {
                        // A row is kept when either unit column equals the user's code.
                        strSql = strSql + @" and (Tbdw2 = '" + tbdw + "' or Tbdw3 = '" + tbdw + "')";                        
                    }

                    // tbdw is an optional array of objects with level and bm. Entries of level "2"
                    // match Tbdw2 and level "3" matches Tbdw3; other levels are ignored. An entry
                    // without level or bm throws, and the catch block returns an Error.
                    JToken tbdwJson = jEntity["tbdw"];
                    StringBuilder onedwIDs = new StringBuilder();
                    StringBuilder twodwIDs = new StringBuilder();
                    if (tbdwJson != null && tbdwJson.Any())
                    {
                        foreach (JToken jt in tbdwJson)
                        {
                            if (jt["level"].ToString() == "2")
                            {
                                onedwIDs.Append("'" + SqlEscape(jt["bm"].ToString()) + "',");
                            }
                            if (jt["level"].ToString() == "3")
                            {
                                twodwIDs.Append("'" + SqlEscape(jt["bm"].ToString()) + "',");
                            }
                        }
                        // The three branches cover which lists are non-empty. Trim drops the
                        // trailing comma left by each Append. For
                        // [{level:"2",bm:"A"},{level:"3",bm:"B"}] the last branch adds and (Tbdw2
                        // in ('A') or Tbdw3 in ('B')). These clauses are ANDed with the user scope
                        // above, so they can only narrow it.
                        if (onedwIDs.Length > 0 && twodwIDs.Length == 0)
                        {
                            strSql = strSql + @" and (Tbdw2 in (" + onedwIDs.ToString().Trim(',') + "))";
                        }
                        if (onedwIDs.Length == 0 && twodwIDs.Length > 0)
                        {
                            strSql = strSql + @" and (Tbdw3 in (" + twodwIDs.ToString().Trim(',') + "))";
                        }
                        if (onedwIDs.Length > 0 && twodwIDs.Length > 0)
                        {
                            strSql = strSql + @" and (Tbdw2 in (" + onedwIDs.ToString().Trim(',') + ") or Tbdw3 in (" + twodwIDs.ToString().Trim(',') + "))";
                        }
                        onedwIDs.Clear();
                        twodwIDs.Clear();
                    }

                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("3");//获取数据库链接

                    var datas = new RepositoryFactory<InspectionRecordViewEntity>().BaseRepository(databaseLinkEntity.DbConnection).FindList(strSql, pagination);
                    #region 子节点
                    // Runs one extra case query for each row on the page, so the page size sets
                    // the number of round trips.
                    foreach (InspectionRecordViewEntity data in datas)
                    {
                        var repository = new RepositoryFactory<InspectionCaseEntity>().BaseRepository(databaseLinkEntity.DbConnection);
                        var sql = "select * from T_Inspection_Case where InspectionID = '{0}'";
                        var childs = repository.FindList(string.Format(sql, data.ID));
                        // children receives every case whose InspectionID equals the record's ID,
                        // with no paging.
                        data.children = childs;
                    }
                    #endregion
                    var result = new
                    {
                        rows = datas,
                        total = pagination.total,
                        page = pagination.page,
                        records = pagination.records,
                        costtime = CommonHelper.TimerEnd(sw)
                    };

                    return Success("请求成功！", result);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Returns one record by ID. Like GetMaster, finding no row is an Error, and more than one
        /// row ends in the catch block.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetRecord(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var jEntity = queryJson.ToJObject();
                    if (jEntity["ID"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }

                    string strSql = @"select * from T_Inspection_Record where ID = '" + SqlEscape(jEntity["ID"]?.ToString()) + "'";

                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("3");//获取数据库链接
                    var data = new RepositoryFactory<InspectionRecordEntity>().BaseRepository(databaseLinkEntity.DbConnection).FindList(strSql);
                    if (data.Count() > 0)
                    {
                        InspectionRecordEntity result = data.Single();
                        return Success("请求成功！", result);
                    }
                    else
                    {
                        return Error("请求失败！", "查询无结果！");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Creates a record from the JSON fields plus an uploaded coordinate file, whose text is
        /// stored in GeomFromText.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage InsertRecord(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var entity = queryJson.ToObject<InspectionRecordEntity>();
                    try
                    {
                        // Only the parse result matters here. A missing or non-GUID
                        // InspectionMasterID throws and is reported as a bad user identifier
                        // before any file is touched.
                        Guid.Parse(entity.InspectionMasterID);
                    }
                    catch
                    {
                        return Error("用户标识传入错误！");
                    }

                    var files = HttpContext.Current.Request.Files; // 获取文件

                    var geomText = "";

                    // Only the first uploaded file is read; any further files are not saved. A
                    // request with no file is rejected before the insert.
                    if (files.Count > 0)
                    {
                        var file = files[0];

                        // The name joins a timestamp and a dash-less GUID, so two uploads in the
                        // same second still differ. It has no extension.
                        string virtualPath = string.Format("/upload/inspection/" + DateTime.Now.ToString("yyyyyMMddHHmmss") + Guid.NewGuid().ToString("N"));

                        string localPath = HttpContext.Current.Server.MapPath(virtualPath);

                        // 检查文件夹
                        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(localPath));

                        file.SaveAs(localPath);

                        // The file is saved first and then read back from disk as text, so
                        // GeomFromText holds the file's whole content.
                        geomText = File.ReadAllText(localPath);

                        entity.GeomFromText = geomText;
                    }
                    else 
                    {
                        return Error("插入失败。", "未上传坐标文件");
                    }
                    // The insert is counted as done only when exactly one row is reported.
                    if (this.bll.InsertRecord(entity) == 1)
                    {
                        return Success("插入成功。");
                    }
                    else
                    {
                        return Error("插入失败。");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        //批量审核
        public HttpResponseMessage CheckRecord(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var jEntity = queryJson.ToJObject();
                    var ID = jEntity["ID"];
                    var Leadership = jEntity["Leadership"];

                    // Split keeps empty pieces, so an input such as "a," yields an empty ID.
                    // Guid.Parse then throws and the catch block returns an Error before anything
                    // is saved.
                    string[] IDs = ID.ToString().Split(',');
                    List<InspectionRecordEntity> records = new List<InspectionRecordEntity>();
                    foreach (string s in IDs)
                    {
                        records.Add(new InspectionRecordEntity { ID = Guid.Parse(s), Leadership = Leadership.ToString() });
                    }
                    // The business layer must report one success per ID. For "id1,id2,id3" three
                    // entities are built and anything other than 3 is reported as a failure.
                    if (this.bll.CheckRecord(records) == IDs.Length)//检查是否全是成功的
                    {
                        return Success("审核成功。");
                    }
                    else
                    {
                        return Error("审核失败。");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion

        #region 周巡查报表

        /// <summary>
        /// Returns the business layer's report for a month. reportMonth must be non-blank, and the
        /// whole queryJson is passed on.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage SelectInspectionReport(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var jEntity = queryJson.ToJObject();
                    // Only presence is checked here. The format named in the message is not
                    // checked in this method.
                    if (string.IsNullOrWhiteSpace(jEntity["reportMonth"]?.ToString()))
                    {
                        return Error("reportMonth不能为空，格式：yyyy-MM");
                    }

                    var data = this.bll.SelectInspectionReport(queryJson);
                    return Success("请求成功！", data);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        #endregion

        #region 病害信息

        /// <summary>
        /// Returns one page of cases, filtered on any of upload day, InspectionID and
        /// InspectionMasterID.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetCasePageListJson(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    Stopwatch sw = CommonHelper.TimerStart();

                    Pagination pagination = GetQueryPagination(queryJson);

                    var jEntity = queryJson.ToJObject();
                    var UploadDate = jEntity["UploadDate"];
                    var InspectionID = jEntity["InspectionID"];
                    var InspectionMasterID = jEntity["InspectionMasterID"];

                    string strSql = @"select * from T_Inspection_Case where 1 = 1 ";
                    if (!UploadDate.IsEmpty())
                    {
                        // The upload date is matched by day as in GetRecordPageListJson, so the
                        // stored time of day is ignored.
                        strSql += @" and Convert(varchar(10),UploadDate,23) = '" + Convert.ToDateTime(UploadDate).ToString("yyyy-MM-dd") + @"'";
                    }
                    if (!InspectionID.IsEmpty())
                    {
                        strSql += @" and InspectionID = '" + SqlEscape(InspectionID?.ToString()) + "'";
                    }
                    if (!InspectionMasterID.IsEmpty())
                    {
                        strSql += @" and InspectionMasterID = '" + SqlEscape(InspectionMasterID?.ToString()) + "'";
                    }

                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("3");//获取数据库链接
                    var data = new
                    {
                        rows = new RepositoryFactory<InspectionCaseEntity>().BaseRepository(databaseLinkEntity.DbConnection).FindList(strSql, pagination),
                        total = pagination.total,
                        page = pagination.page,
                        records = pagination.records,
                        costtime = CommonHelper.TimerEnd(sw)
                    };

                    return Success("请求成功！", data);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Returns one case by ID. No row gives an Error, and more than one row throws into the
        /// catch block.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetCase(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var jEntity = queryJson.ToJObject();
                    if (jEntity["ID"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }

                    string strSql = @"select * from T_Inspection_Case where ID = '" + SqlEscape(jEntity["ID"]?.ToString()) + "'";

                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("3");//获取数据库链接
                    var data = new RepositoryFactory<InspectionCaseEntity>().BaseRepository(databaseLinkEntity.DbConnection).FindList(strSql);
                    if (data.Count() > 0)
                    {
                        InspectionCaseEntity result = data.Single();
                        return Success("请求成功！", result);
                    }
                    else
                    {
                        return Error("请求失败！", "查询无结果！");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Creates a case from the JSON fields. Uploaded photos are saved under /upload/inspection
        /// and their paths are stored in PictureUrls.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage InsertCase(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var entity = queryJson.ToObject<InspectionCaseEntity>();

                    var files = HttpContext.Current.Request.Files; // 获取文件

                    var imgStr = "";

                    if (files.Count > 0)
                    {
                        // Every file is checked before any is saved, so one non-image rejects the
                        // request with nothing written to disk.
                        for (int i = 0; i < files.Count; i++)
                        {
                            if (!IsImageFile(files[i].FileName))
                            {
                                return Error("插入失败。", "照片格式不正确");
                            }
                        }

                        for (int i = 0; i < files.Count; i++)
                        {
                            // Each photo gets a fresh GUID name but keeps its original extension,
                            // which IsImageFile has already accepted.
                            var fileName = Guid.NewGuid().ToString("N") + Path.GetExtension(files[i].FileName);

                            var virtualPath = string.Format("/upload/inspection/{0}", fileName);

                            var localpath = HttpContext.Current.Server.MapPath(virtualPath);
                            // 检查文件夹
                            Directory.CreateDirectory(Path.GetDirectoryName(localpath));

                            files[i].SaveAs(localpath);

                            // Paths are joined with ";", and the trailing separator is removed
                            // below. Two photos give
                            // "/upload/inspection/x.jpg;/upload/inspection/y.png".
                            imgStr = imgStr + virtualPath + ";";
                        }

                        if (imgStr.Length > 0)
                        {
                            imgStr = imgStr.Substring(0, imgStr.Length - 1);
                        }

                        // Without uploaded files this assignment is skipped, so PictureUrls keeps
                        // whatever the JSON supplied.
                        entity.PictureUrls = imgStr;
                    }


                    if (this.bll.InsertCase(entity) == 1)
                    {
                        return Success("插入成功。");
                    }
                    else
                    {
                        return Error("插入失败。");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Updates the case described by the JSON and succeeds only when exactly one row is
        /// reported.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage UpdateCase(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var entity = queryJson.ToObject<InspectionCaseEntity>();
                    if (this.bll.UpdateCase(entity) == 1)
                    {
                        return Success("编辑成功。");
                    }
                    else
                    {
                        return Error("编辑失败。");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Deletes the case described by the JSON and succeeds only when exactly one row is
        /// reported.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage DeleteCase(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var entity = queryJson.ToObject<InspectionCaseEntity>();
                    if (this.bll.DeleteCase(entity) == 1)
                    {
                        return Success("删除成功。");
                    }
                    else
                    {
                        return Error("删除失败。");
                    }
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Returns code entries from the data item cache: all of them when dmbs is absent or empty,
        /// else the list for that dmbs value.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetCodeListJson(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var jEntity = queryJson.ToJObject();
                    if (jEntity["dmbs"].IsEmpty())
                    {
                        var list = dataItemCache.GetMapCodeList();
                        return Success("请求成功！", list);
                    }

                    IEnumerable<CodeEntity> codelist = dataItemCache.GetMapCodeList(jEntity["dmbs"].ToString());

                    return Success("请求成功！", codelist);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Lists routes under one unit code, giving for each the smallest Qdzh and largest Zdzh
        /// across its rows.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetRouteListJson(string queryJson = "")
        {
            try
            {
                HttpResponseMessage _response = CheckQueryParams(queryJson);
                if (_response.IsEmpty())
                {
                    var jEntity = queryJson.ToJObject();
                    var Dqbh = jEntity["Dqbh"];


                    // The template keeps rows whose lxbm starts with g or s and whose Ldjsdj is
                    // not 10. It groups by unit and route and orders by unit, Wzlxbm and Lxmc. The
                    // escaped Dqbh fills {0}.
                    string strSql = @"select Tbdw3 as Dqbh,Tbdw3mc as Dqbhmc,Wzlxbm,Lxmc,min(Qdzh) as  Qdzh,max(Zdzh) as Zdzh  from T_V_RoadAll
                                        where LEFT(lxbm,1) in ('g','s') and Ldjsdj <> 10 and Tbdw3 = '{0}'
                                        group by Tbdw3,Tbdw3mc,Wzlxbm,Lxmc  order by Tbdw3,Wzlxbm,Lxmc";


                    // The check comes after the template is built but before it is formatted, so
                    // an empty Dqbh never reaches the query.
                    if (Dqbh.IsEmpty())
                    {
                        return Error("请求失败，地区编号不能为空！");
                    }

                    // This lookup uses connection "8", not the "3" used by the other queries here.
                    var databaseLinkEntity = new DataBaseLinkService().GetEntity("8");//获取数据库链接
                    var data = new RepositoryFactory<DataSourceManage.Data_Class.M_T_V_Route>().BaseRepository(databaseLinkEntity.DbConnection).FindList(string.Format(strSql, SqlEscape(Dqbh.ToString())));

                    return Success("请求成功！", data);
                }
                else
                {
                    return _response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal; a'b becomes
        /// a''b. A null input returns null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Judges a file only by its extension. A name with no extension is rejected first, and the
        /// rest must map to an image/ MIME type. photo.JPG maps to image/jpeg and passes, while
        /// notes.txt maps to text/plain and fails.
        /// </summary>
        private static bool IsImageFile(string fileName)
        {
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                return false;
            }
            return MimeMapping.GetMimeMapping(fileName).StartsWith("image/", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The business layer and the cache are created with each controller instance and shared by
        /// all of its actions.
        /// </summary>
        private InspectionBLL bll = new InspectionBLL();
        private DataItemCache dataItemCache = new DataItemCache();
    }
}
