// Stand-in for SqlSugar's queryable of two joined tables; a condition that reads a missing (null) side is false.
using System.Linq.Expressions;

namespace SqlSugar;

public class QueryableProvider<T, T2>
{
    private readonly SqlSugarClient Db;
    private readonly List<(T, T2)> Rows;

    internal QueryableProvider(SqlSugarClient db, IEnumerable<(T, T2)> rows)
    {
        Db = db;
        Rows = rows.ToList();
    }

    public QueryableProvider<T, T2> Where(Expression<Func<T, T2, bool>> expression)
    {
        var condition = expression.Compile();
        return new(Db, Rows.Where(row =>
        {
            try { return condition(row.Item1, row.Item2); }
            catch (NullReferenceException) { return false; }
        }));
    }

    public QueryableProvider<TResult> Select<TResult>(Expression<Func<T, T2, TResult>> expression, bool isAutoFill = false)
    {
        var select = expression.Compile();
        return new(Db, Rows.Select(row => select(row.Item1, row.Item2)));
    }

    public List<T> ToList() => Rows.Select(row => row.Item1).ToList();

    public QueryableProvider<T, T2, T3> InnerJoin<T3>(Expression<Func<T, T2, T3, bool>> joinExpression)
    {
        var on = joinExpression.Compile();
        var joined = Db.Rows<T3>();
        return new(Db, Rows.SelectMany(a => joined.Where(b => on(a.Item1, a.Item2, b)).Select(b => (a.Item1, a.Item2, b))));
    }
}
