using System;

namespace Data_Class
{
    /// <summary>
    /// 消息
    /// </summary>
    public class M_Base_Messages
    {
        public Guid MessageId { get; set; }
    }

    /// <summary>
    /// 收藏位置
    /// </summary>
    public class M_Base_Position
    {
        public string PositionId { get; set; }
    }
}
