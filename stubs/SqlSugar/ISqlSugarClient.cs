// Stand-in for SqlSugar's client interface: the calls this project makes on its database.
namespace SqlSugar;

public interface ISqlSugarClient
{
    AdoProvider Ado { get; }
    QueryableProvider<T> Queryable<T>();
    UpdateableProvider<T> Updateable<T>();
    InsertableProvider<T> Insertable<T>(T insertObj);
}
