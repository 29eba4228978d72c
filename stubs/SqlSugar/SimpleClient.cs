// Stand-in for SqlSugar's SimpleClient: the table of one entity type.
using System.Linq.Expressions;

namespace SqlSugar;

public class SimpleClient<T>
{
    public ISqlSugarClient Context { get; set; }

    public QueryableProvider<T> AsQueryable() => Context.Queryable<T>();

    public InsertableProvider<T> AsInsertable(T insertObj) => Context.Insertable(insertObj);

    public bool Update(Expression<Func<T, T>> columns, Expression<Func<T, bool>> whereExpression) =>
        Context.Updateable<T>().SetColumns(columns).Where(whereExpression).ExecuteCommand() > 0;
}
