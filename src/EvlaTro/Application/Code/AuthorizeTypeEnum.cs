/*
 * Numeric codes 1–4 that match the int Category of UserRelationEntity, so renumbering them changes
 * what stored values mean.
 */
namespace EvlaTro.Application.Code
{
    /// <summary>
    /// 用户关系类别
    /// </summary>
    public enum AuthorizeTypeEnum
    {
        Department = 1,
        Role = 2,
        Post = 3,
        Duty = 4
    }
}
