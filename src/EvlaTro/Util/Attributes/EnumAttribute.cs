/*
 * Reads display text for enum values.
 */
using System;
using System.ComponentModel;

namespace EvlaTro.Util.Attributes
{
    public static class EnumAttribute
    {
        /// <summary>
        /// 枚举值的 [Description] 文本，没有时为名称
        /// </summary>
        public static string GetDescription(Enum value)
        {
            // For a value that matches no single named member, such as a combined flags value,
            // GetField finds nothing and the ToString text is returned.
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
