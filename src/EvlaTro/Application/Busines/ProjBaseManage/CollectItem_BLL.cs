/*
 * Stores and queries field-collection items in T_Collect_Line_Point. Every read and write goes
 * through one repository field. Desktop lists and lookups take their filters only from queryJson,
 * while the mobile variants add the logged-in operator as CreateUserId. SaveFormCollect inserts a
 * new row or updates an existing one and returns its ID. CheckItemEntity then marks that row as
 * the current one among rows with the same type and geometry, and marks the others as old. It
 * compares stored values, so it has to run after the save has written the geometry.
 */
using System;
using System.Collections.Generic;
using Data_Class;
using EvlaTro.Application.Code;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 采集项：键 ID 为主键，TypeId 采集类型，State 1 最新 / 0 旧信息
    /// </summary>
    public class CollectItem_BLL
    {
        private readonly Repository<T_Collect_Line_Point> repository = new RepositoryFactory<T_Collect_Line_Point>().BaseRepository();

        public IEnumerable<T_Collect_Line_Point> GetList(Pagination pagination, string queryJson)
        {
            // Each filter drops out when its parameter is null. An empty queryJson therefore lists
            // every row, old and current alike, one page at a time.
            return repository.FindList("select * from T_Collect_Line_Point where (@TypeId is null or TypeId = @TypeId) and (@State is null or State = @State)", queryJson.ToParams("TypeId", "State"), pagination);
        }

        /// <summary>
        /// 移动端：当前用户采集的最新信息
        /// </summary>
        public IEnumerable<T_Collect_Line_Point> GetListForMobile(Pagination pagination, string queryJson)
        {
            var param = queryJson.ToParams("TypeId");
            // The user comes from the logged-in operator and not from queryJson, so the request
            // body does not decide whose items are listed. Only current rows (State 1) are
            // returned.
            param["userId"] = OperatorProvider.Provider.Current().UserId;
            return repository.FindList("select * from T_Collect_Line_Point where CreateUserId = @userId and State = 1 and (@TypeId is null or TypeId = @TypeId)", param, pagination);
        }

        public T_Collect_Line_Point GetEntity(string queryJson) => repository.FindEntity("select * from T_Collect_Line_Point where ID = @ID", queryJson.ToParams("ID"));

        /// <summary>
        /// 移动端：当前用户采集的一项
        /// </summary>
        public T_Collect_Line_Point GetEntityForMobile(string queryJson)
        {
            var param = queryJson.ToParams("ID");
            param["userId"] = OperatorProvider.Provider.Current().UserId;
            // The extra CreateUserId condition means an ID that belongs to another user matches no
            // row.
            return repository.FindEntity("select * from T_Collect_Line_Point where ID = @ID and CreateUserId = @userId", param);
        }

        /// <summary>
        /// The shorter overloads pass null for the overrides they lack, which leaves those fields
        /// as they were read from queryJson.
        /// </summary>
        public string SaveFormCollect(string queryJson) => SaveFormCollect(queryJson, null, null, null);
        public string SaveFormCollect(string queryJson, string geomFromText, string photoUrls) => SaveFormCollect(queryJson, geomFromText, photoUrls, null);

        /// <summary>
        /// 保存采集项：几何（WKT）、照片与音视频路径非空时取代 queryJson 中的值；无 ID 时新建（当前用户，State 1）；返回 ID
        /// </summary>
        public string SaveFormCollect(string queryJson, string geomFromText, string photoUrls, string mediaUrls)
        {
            var entity = queryJson.ToObject<T_Collect_Line_Point>();
            if (!geomFromText.IsEmpty()) entity.GeomFromText = geomFromText;
            if (!photoUrls.IsEmpty()) entity.PhotoUrls = photoUrls;
            if (!mediaUrls.IsEmpty()) entity.MediaUrls = mediaUrls;
            // State, owner and date are set only for new items. An update writes the entity as
            // parsed, so State, CreateUserId and CollectDate hold whatever queryJson carries.
            if (entity.ID.IsEmpty())
            {
                entity.ID = Guid.NewGuid().ToString();
                entity.State = 1;
                entity.CreateUserId = OperatorProvider.Provider.Current()?.UserId;
                entity.CollectDate = entity.CollectDate ?? DateTime.Now;
                repository.Insert(entity);
            }
            else repository.Update(entity, "ID");
            return entity.ID;
        }

        /// <summary>
        /// 重复采集：与 ID 项同类型、同几何的其他项置为旧信息，ID 项为最新
        /// </summary>
        public void CheckItemEntity(string queryJson)
        {
            var param = queryJson.ToParams("ID");
            // In the self-join, n is the row with ID @ID and o is every row sharing its TypeId and
            // GeomFromText, n included. The CASE sets n to 1 and the rest to 0. An unknown ID, or
            // a null GeomFromText (which never equals anything), matches no row and changes
            // nothing.
            repository.ExecuteBySql("update T_Collect_Line_Point o join T_Collect_Line_Point n on n.ID = @ID and o.TypeId = n.TypeId and o.GeomFromText = n.GeomFromText"
                + " set o.State = case when o.ID = n.ID then 1 else 0 end", param);
        }

        public void DeleteItemEntity(string queryJson) => repository.Delete("ID", queryJson.ToParams("ID")["ID"]);
    }
}
