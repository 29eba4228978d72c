// Stand-in for SqlSugar's AdoProvider: a transaction keeps a copy of every row, and a rollback puts it back.
using System.Reflection;

namespace SqlSugar;

public class AdoProvider
{
    private static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    private readonly SqlSugarClient Db;
    private Dictionary<Type, List<object>> Saved;

    internal AdoProvider(SqlSugarClient db) => Db = db;

    public Task BeginTranAsync()
    {
        Saved = Db.Tables.ToDictionary(table => table.Key, table => table.Value.Select(row => CloneMethod.Invoke(row, null)).ToList());
        return Task.CompletedTask;
    }

    public Task CommitTranAsync()
    {
        Saved = null;
        return Task.CompletedTask;
    }

    public Task RollbackTranAsync()
    {
        Db.Tables = Saved;
        Saved = null;
        return Task.CompletedTask;
    }
}
