// Stand-in for SqlSugar's queryable of three joined tables.
using System.Linq.Expressions;

namespace SqlSugar;

public class QueryableProvider<T, T2, T3>
{
    private readonly SqlSugarClient Db;
    private readonly List<(T, T2, T3)> Rows;

    internal QueryableProvider(SqlSugarClient db, IEnumerable<(T, T2, T3)> rows)
    {
        Db = db;
        Rows = rows.ToList();
    }

    /// <summary>
    /// A condition that reads a null side throws here; SQL would just exclude that row.
    /// </summary>
    public QueryableProvider<T, T2, T3> Where(Expression<Func<T, T2, T3, bool>> expression)
    {
        var condition = expression.Compile();
        return new(Db, Rows.Where(row => condition(row.Item1, row.Item2, row.Item3)));
    }

    public QueryableProvider<TResult> Select<TResult>(Expression<Func<T, T2, T3, TResult>> expression, bool isAutoFill = false)
    {
        var select = expression.Compile();
        return new(Db, Rows.Select(row => select(row.Item1, row.Item2, row.Item3)));
    }
}
