// Stand-in for SqlSugar's InsertableProvider: adds the row with a new unique Id.
namespace SqlSugar;

public class InsertableProvider<T>
{
    private static long LastId = DateTime.UtcNow.Ticks;
    private readonly SqlSugarClient Db;
    private readonly T InsertObj;

    internal InsertableProvider(SqlSugarClient db, T insertObj)
    {
        Db = db;
        InsertObj = insertObj;
    }

    public long ExecuteReturnSnowflakeId()
    {
        var id = Interlocked.Increment(ref LastId);
        typeof(T).GetProperty("Id")!.SetValue(InsertObj, id);
        lock (Db) Db.Table<T>().Add(InsertObj);
        return id;
    }
}
