// Stand-in for SqlSugar's client: an in-memory database with one list of rows per entity type.
namespace SqlSugar;

public class SqlSugarClient : ISqlSugarClient
{
    private readonly Dictionary<Type, List<object>> Tables = new();

    public SqlSugarClient() => Ado = new AdoProvider();

    public AdoProvider Ado { get; }

    internal List<object> Table<T>()
    {
        lock (this)
        {
            if (!Tables.TryGetValue(typeof(T), out var rows)) Tables[typeof(T)] = rows = new();
            return rows;
        }
    }

    internal IEnumerable<T> Rows<T>()
    {
        lock (this) return Table<T>().Cast<T>().ToList();
    }

    /// <summary>
    /// Rows are read now and are the stored objects; SqlSugar reads fresh copies on execution.
    /// </summary>
    public QueryableProvider<T> Queryable<T>() => new(this, Rows<T>());

    public UpdateableProvider<T> Updateable<T>() => new(this);

    public InsertableProvider<T> Insertable<T>(T insertObj) => new(this, insertObj);
}
