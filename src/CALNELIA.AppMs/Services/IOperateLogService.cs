/*
 * Writes one operation log entry; the tests show an id string such as "42" stored as the row's
 * Creator.
 */
namespace CALNELIA.AppMs.Services;

public interface IOperateLogService
{
    void WriteLog(string desc, string content, string id);
}
