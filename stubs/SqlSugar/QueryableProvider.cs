// Stand-in for SqlSugar's queryable of one table, over the in-memory rows.
using System.Linq.Expressions;
using Mapster;

namespace SqlSugar;

public class QueryableProvider<T>
{
    private readonly SqlSugarClient Db;
    private readonly List<T> Rows;

    internal QueryableProvider(SqlSugarClient db, IEnumerable<T> rows)
    {
        Db = db;
        Rows = rows.ToList();
    }

    public QueryableProvider<T> Where(Expression<Func<T, bool>> expression) => new(Db, Rows.Where(expression.Compile()));

    public QueryableProvider<TResult> Select<TResult>() => new(Db, Rows.Select(row => row.Adapt<TResult>()));

    /// <summary>
    /// isAutoFill is ignored here; in SqlSugar, true also fills result properties that the
    /// expression leaves unset from same-named columns.
    /// </summary>
    public QueryableProvider<TResult> Select<TResult>(Expression<Func<T, TResult>> expression, bool isAutoFill = false) =>
        new(Db, Rows.Select(expression.Compile()));

    public T First() => Rows.FirstOrDefault();

    public List<T> ToList() => Rows;

    public List<T> ToPageList(int pageNumber, int pageSize, ref int totalNumber)
    {
        totalNumber = Rows.Count;
        return Rows.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
    }

    public QueryableProvider<T, T2> InnerJoin<T2>(Expression<Func<T, T2, bool>> joinExpression)
    {
        var on = joinExpression.Compile();
        var joined = Db.Rows<T2>();
        return new(Db, Rows.SelectMany(a => joined.Where(b => on(a, b)).Select(b => (a, b))));
    }

    public QueryableProvider<T, T2> LeftJoin<T2>(Expression<Func<T, T2, bool>> joinExpression)
    {
        var on = joinExpression.Compile();
        var joined = Db.Rows<T2>();
        return new(Db, Rows.SelectMany(a => joined.Where(b => on(a, b)).DefaultIfEmpty().Select(b => (a, b))));
    }
}
