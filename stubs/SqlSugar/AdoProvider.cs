// Stand-in for SqlSugar's AdoProvider: a transaction belongs to the async flow that begins it, and a rollback undoes the updates made in it.
namespace SqlSugar;

public class AdoProvider
{
    private readonly AsyncLocal<List<Action>> Undo = new();

    public Task BeginTranAsync()
    {
        Undo.Value = new();
        return Task.CompletedTask;
    }

    public Task CommitTranAsync()
    {
        Undo.Value = null;
        return Task.CompletedTask;
    }

    public Task RollbackTranAsync()
    {
        for (var i = Undo.Value.Count - 1; i >= 0; i--) Undo.Value[i]();
        Undo.Value = null;
        return Task.CompletedTask;
    }

    internal void Record(Action undo) => Undo.Value?.Add(undo);
}
