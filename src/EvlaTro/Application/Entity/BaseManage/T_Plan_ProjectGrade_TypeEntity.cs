/*
 * Property-only record with a string Id key, an explanation text, a picture address and a nullable
 * creation time.
 */
using System;

namespace EvlaTro.Application.Entity.BaseManage
{
    /// <summary>
    /// 计划项目等级类型：文字说明与图片（PicUrl 为 SavePic 返回的地址）
    /// </summary>
    public class T_Plan_ProjectGrade_TypeEntity
    {
        public string Id { get; set; }
        public string TextExplain { get; set; }
        public string PicUrl { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
