/*
 * Receives each request log, and separately any error together with its exception.
 */
namespace CALNELIA.AppCore.Logging;

public interface ISystemLogProvider
{
    void WriteRequestLog(MKLoggingData logData);
    void WriteErrorLog(MKLoggingData logData, Exception ex);
}
