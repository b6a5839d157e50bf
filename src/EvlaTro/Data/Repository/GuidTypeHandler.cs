/*
 * Lets Dapper map text keys to Guid properties. The static constructor registers one instance
 * globally, and calling the empty EnsureRegistered forces that constructor to run first.
 */
using System;
using System.Data;
using Dapper;

namespace EvlaTro.Data.Repository
{
    /// <summary>
    /// char(36) 主键读入 Guid 属性（连接串 GuidFormat=None 时按文本读出）；写入为 36 位文本
    /// </summary>
    public class GuidTypeHandler : SqlMapper.TypeHandler<Guid>
    {
        static GuidTypeHandler() => SqlMapper.AddTypeHandler(new GuidTypeHandler());

        public static void EnsureRegistered() { }

        public override Guid Parse(object value) => value is Guid guid ? guid : Guid.Parse(value.ToString());

        public override void SetValue(IDbDataParameter parameter, Guid value) => parameter.Value = value.ToString();
    }
}
