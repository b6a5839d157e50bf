/*
 * Adds the current operator's messages and saved positions to the map queries inherited from
 * MapManageBLL, each with its own repository. The operator id is read again at every use, so
 * results follow whoever is current at call time.
 */
using System;
using System.Collections.Generic;
using Data_Class;
using EvlaTro.Application.Code;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 移动端：资产列表、实体、统计与照片同地图（MapManageBLL，同样的键）；当前用户的消息与收藏
    /// </summary>
    public class AppManageBLL : MapManageBLL
    {
        private readonly Repository<M_Base_Messages> messageRepository = new RepositoryFactory<M_Base_Messages>().BaseRepository();
        private readonly Repository<M_Base_Position> positionRepository = new RepositoryFactory<M_Base_Position>().BaseRepository();

        /// <summary>
        /// This is null when there is no current operator, and the queries then bind a null user
        /// id.
        /// </summary>
        private static string UserId => OperatorProvider.Provider.Current()?.UserId;

        /// <summary>
        /// 当前用户收到的消息，新的在前
        /// </summary>
        public IEnumerable<M_Base_Messages> GetMessagesList(string queryJson)
        {
            return messageRepository.FindList("select * from M_Base_Messages where ReceiveUserId = @userId order by CreateDate desc", new { userId = UserId });
        }

        public M_Base_Messages GetMessages(string keyValue) => messageRepository.FindEntity("select * from M_Base_Messages where MessageId = @keyValue", new { keyValue });

        /// <summary>
        /// 保存消息：无 MessageId 时新增（发送人缺省为当前用户）
        /// </summary>
        public void MessagesSaveForm(M_Base_Messages entity)
        {
            // A non-empty MessageId means the message already exists, and it is updated as sent.
            if (entity.MessageId != Guid.Empty)
            {
                messageRepository.Update(entity, "MessageId");
                return;
            }
            entity.MessageId = Guid.NewGuid();
            // ?? keeps a sender or creation time the caller supplied and fills only missing ones.
            entity.SendUserId = entity.SendUserId ?? UserId;
            entity.CreateDate = entity.CreateDate ?? DateTime.Now;
            messageRepository.Insert(entity);
        }

        /// <summary>
        /// 当前用户的收藏，新的在前
        /// </summary>
        public IEnumerable<M_Base_Position> GetPositionList(string queryJson)
        {
            return positionRepository.FindList("select * from M_Base_Position where UserId = @userId order by CreateDate desc", new { userId = UserId });
        }

        public M_Base_Position GetPosition(string keyValue) => positionRepository.FindEntity("select * from M_Base_Position where PositionId = @keyValue", new { keyValue });

        /// <summary>
        /// 取消当前用户的一项收藏
        /// </summary>
        public void PositionRemoveForm(string positionId)
        {
            // Both ids must match, so a position owned by another user is left in place; no match
            // deletes nothing.
            positionRepository.ExecuteBySql("delete from M_Base_Position where PositionId = @positionId and UserId = @userId", new { positionId, userId = UserId });
        }
    }
}
