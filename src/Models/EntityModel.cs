/*
 * Turns a JSON query string into one application entity per method: each method parses the text
 * with JObject.Parse, builds the entity, and copies selected keys onto it as strings, or as a Guid
 * for MessageId. Some methods start from jo.ToObject<T>() so every property whose name matches a
 * JSON key is filled, and then set the id key again by hand; the others start from an empty entity
 * and fill only the keys they read. The methods share no state, so they can be called in any order
 * on one instance.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Web;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Application.Entity.ItemManage;
using EvlaTro.Application.Entity.PublicInfoManage;
using EvlaTro.Util.Extension;
using Data_Class;

namespace EvlaTro.SOA.SSO.Models
{
    /// <summary>
    /// 实体模型转换
    /// </summary>
    public class EntityModel
    {
        /// <summary>
        /// Json对象转实体
        /// </summary>
        /// <returns></returns>
        public UserEntity QueryJsonToUserEntity(string queryJson)
        {
            UserEntity userEntity = new UserEntity();
            // JObject.Parse throws JsonReaderException when the text is not valid JSON or its root
            // is not an object, so callers get an exception rather than an empty entity.
            JObject jo = JObject.Parse(queryJson);
            // The JObject indexer yields null for an absent key; the value is copied only when
            // IsEmpty reports it non-empty, so a missing or empty UserId leaves the entity's own
            // value in place. For {"UserId":"u1"} the result has UserId "u1" and Signature
            // untouched.
            object userId = jo["UserId"];
            object signature = jo["Signature"];
            if (!userId.IsEmpty())
            {
                userEntity.UserId = userId.ToString();
            }
            if (!signature.IsEmpty())
            {
                userEntity.Signature = signature.ToString();
            }
            return userEntity;
        }

        /// <summary>
        /// Json对象转实体
        /// </summary>
        /// <returns></returns>
        public MyFileFolderEntity QueryJsonToMyFileFolderEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            MyFileFolderEntity myFileFolderEntity = new MyFileFolderEntity();
            // JSON keys and entity properties differ by name here: FileId fills FolderId and
            // FileType fills FolderType, while ParentId and FolderName map by the same name.
            object folderId = jo["FileId"];
            object parentId = jo["ParentId"];
            object folderName = jo["FolderName"];
            object folderType = jo["FileType"];
            if (!folderId.IsEmpty())
            {
                myFileFolderEntity.FolderId = folderId.ToString();
            }
            if (!parentId.IsEmpty())
            {
                myFileFolderEntity.ParentId = parentId.ToString();
            }
            if (!folderName.IsEmpty())
            {
                myFileFolderEntity.FolderName = folderName.ToString();
            }
            if (!folderType.IsEmpty())
            {
                myFileFolderEntity.FolderType = folderType.ToString();
            }
            return myFileFolderEntity;
        }

        /// <summary>
        /// Json对象转实体
        /// </summary>
        /// <returns></returns>
        internal HDEntity QueryJsonToHDEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            // ToObject fills every property whose name matches a key; Form_id is then set again
            // from the token's ToString, so a string Form_id ends up as that text whether or not
            // ToObject already mapped it.
            HDEntity hDEntity = jo.ToObject<HDEntity>();
            object form_id = jo["Form_id"];
            if (!form_id.IsEmpty())
            {
                hDEntity.Form_id = form_id.ToString();
            }
            return hDEntity;
        }

        /// <summary>
        /// Json对象转实体
        /// </summary>
        /// <returns></returns>
        internal MenuManageEntity QueryJsonToMenuManageEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            MenuManageEntity menuManageEntity = jo.ToObject<MenuManageEntity>();
            object menuManage_id = jo["MenuManage_id"];
            if (!menuManage_id.IsEmpty())
            {
                menuManageEntity.MenuManage_id = menuManage_id.ToString();
            }
            return menuManageEntity;
        }

        /// <summary>
        /// Json对象转实体
        /// </summary>
        /// <returns></returns>
        internal LDEntity QueryJsonToLDEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            LDEntity lDEntity = jo.ToObject<LDEntity>();
            object form_id = jo["Form_id"];
            if (!form_id.IsEmpty())
            {
                lDEntity.Form_id = form_id.ToString();
            }
            return lDEntity;
        }

        /// <summary>
        /// Json对象转实体
        /// </summary>
        /// <returns></returns>
        internal SDEntity QueryJsonToSDEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            // Unlike the HD, LD and DK methods this starts from a new SDEntity without ToObject,
            // so Form_id is the only value taken from the JSON.
            SDEntity sDEntity = new SDEntity();
            object form_id = jo["Form_id"];
            if (!form_id.IsEmpty())
            {
                sDEntity.Form_id = form_id.ToString();
            }
            return sDEntity;
        }

        /// <summary>
        /// Json对象转实体
        /// </summary>
        /// <returns></returns>
        internal DKEntity QueryJsonToDKEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            DKEntity dKEntity = jo.ToObject<DKEntity>();
            object form_id = jo["Form_id"];
            if (!form_id.IsEmpty())
            {
                dKEntity.Form_id = form_id.ToString();
            }
            return dKEntity;
        }

        /// <summary>
        /// Json对象转实体
        /// </summary>
        /// <returns></returns>
        internal RoleEntity QueryJsonToRoleEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            RoleEntity roleEntity = jo.ToObject<RoleEntity>();
            object roleId = jo["RoleId"];
            if (!roleId.IsEmpty())
            {
                roleEntity.RoleId = roleId.ToString();
            }
            return roleEntity;
        }
        //消息入参
        internal M_Base_Messages QueryJsonToMessagesEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            M_Base_Messages messagesEntity = new M_Base_Messages();
            object messageId = jo["MessageId"];
            if (!messageId.IsEmpty())
            {
                // Guid.Parse throws FormatException when the text is not a GUID, e.g. "abc", so a
                // present but malformed MessageId fails the call instead of being skipped.
                messagesEntity.MessageId = Guid.Parse(messageId.ToString());
            }
            return messagesEntity;
        }
        /// <summary>
        /// 岗位信息实体
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        internal M_Base_Position QueryJsonToPositionEntity(string queryJson)
        {
            JObject jo = JObject.Parse(queryJson);
            M_Base_Position positionEntity = new M_Base_Position();
            object positionId = jo["PositionId"];
            if (!positionId.IsEmpty())
            {
                positionEntity.PositionId = positionId.ToString();
            }
            return positionEntity;
        }

    }
}
