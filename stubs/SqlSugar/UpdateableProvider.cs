// Stand-in for SqlSugar's UpdateableProvider: sets the given columns of the rows that match.
using System.Linq.Expressions;
using System.Reflection;

namespace SqlSugar;

public class UpdateableProvider<T>
{
    private readonly SqlSugarClient Db;
    private readonly List<(PropertyInfo Column, Func<T, object> Value)> Columns = new();
    private Func<T, bool> Condition = row => true;

    internal UpdateableProvider(SqlSugarClient db) => Db = db;

    public UpdateableProvider<T> SetColumns(Expression<Func<T, T>> columns)
    {
        foreach (MemberAssignment binding in ((MemberInitExpression)columns.Body).Bindings)
            SetColumn(binding.Member, binding.Expression, columns.Parameters[0]);
        return this;
    }

    public UpdateableProvider<T> SetColumns(Expression<Func<T, bool>> columns)
    {
        var equal = (BinaryExpression)columns.Body;
        SetColumn(((MemberExpression)equal.Left).Member, equal.Right, columns.Parameters[0]);
        return this;
    }

    private void SetColumn(MemberInfo column, Expression value, ParameterExpression row) =>
        Columns.Add(((PropertyInfo)column, Expression.Lambda<Func<T, object>>(Expression.Convert(value, typeof(object)), row).Compile()));

    public UpdateableProvider<T> Where(Expression<Func<T, bool>> whereExpression)
    {
        Condition = whereExpression.Compile();
        return this;
    }

    public int ExecuteCommand()
    {
        var rows = Db.Rows<T>().Where(Condition).ToList();
        foreach (var row in rows)
        {
            var values = Columns.Select(column => column.Value(row)).ToList();
            for (var i = 0; i < values.Count; i++)
            {
                var column = Columns[i].Column;
                var old = column.GetValue(row);
                Db.Ado.Record(() => column.SetValue(row, old));
                column.SetValue(row, values[i]);
            }
        }
        return rows.Count;
    }

    /// <summary>
    /// Runs synchronously and returns a finished task; SqlSugar's version awaits the database.
    /// </summary>
    public Task<int> ExecuteCommandAsync() => Task.FromResult(ExecuteCommand());
}
