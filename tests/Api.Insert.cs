/*
 * Test helper that inserts one row. Column names come from a dictionary's keys or an object's
 * property names, and the values are passed as named parameters.
 */
using MySqlConnector;

namespace EvlaTro.SOA.SSO.Tests;

public static partial class Api
{
    /// <summary>Inserts a row: columns from the dictionary's keys or the object's properties.</summary>
    public static void Insert(string table, object row)
    {
        var values = row as IDictionary<string, object> ?? row.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(row));
        using var db = new MySqlConnection(Db);
        db.Open();
        // Columns and parameters are built from the same keys in the same order, so column n
        // receives value n.
        using var command = new MySqlCommand("insert into " + table + " (" + string.Join(", ", values.Keys) + ") values (" + string.Join(", ", values.Keys.Select(k => "@" + k)) + ")", db);
        foreach (var v in values) command.Parameters.AddWithValue("@" + v.Key, v.Value);
        command.ExecuteNonQuery();
    }
}
