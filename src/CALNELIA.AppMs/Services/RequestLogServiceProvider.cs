/*
 * Sends error details to a logger and stores completed request records in the database. The
 * constructor opens its own service scope and resolves the logger and SqlSugar client from it.
 * Both stay usable until Dispose ends that scope.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using CALNELIA.AppCore.Logging;
using CALNELIA.AppMs.Entity;
using SqlSugar;

namespace CALNELIA.AppMs.Services
{
    /// <summary>
    /// 请求日志
    /// </summary>
    public class RequestLogServiceProvider:ISystemLogProvider,IDisposable
    {
        private readonly ISqlSugarClient DbClient;
        private readonly ILogger<MKLoggingMonitorFilter> Logger;
        private readonly IServiceScope ServiceScope;
        /// <summary>
        /// The resolved services belong to this scope, so they must not be used after Dispose.
        /// </summary>
        public RequestLogServiceProvider(IServiceScopeFactory serviceScopeFactory)
        {
            ServiceScope = serviceScopeFactory.CreateScope();
            Logger = ServiceScope.ServiceProvider.GetRequiredService<ILogger<MKLoggingMonitorFilter>>();
            DbClient = ServiceScope.ServiceProvider.GetRequiredService<ISqlSugarClient>();
        }

        public void Dispose()
        {
            ServiceScope.Dispose();
        }

        /// <summary>
        /// Only the exception and its message are logged; logData is ignored.
        /// </summary>
        public void WriteErrorLog(MKLoggingData logData,Exception ex)
        {
            Logger.LogError(ex,ex.Message);
        }
        
        /// <summary>
        /// 写入请求日志
        /// </summary>
        /// <param name="logData"></param>
        public void WriteRequestLog(MKLoggingData logData)
        {
            // Records with missing request or response info are skipped without any error.
            if (logData != null && logData.LogRequestInfo != null&& logData.LogReponseInfo != null )
            {
                // IsError becomes 1 if either list has entries; for example, 0 exceptions and 2
                // validation entries give 1. Content holds the whole logData object.
                DbClient.Insertable(new RequestLog()
                {
                    TimeOperationElapsedMilliseconds = logData.LogRequestInfo.TimeOperationElapsedMilliseconds,
                    ClientId = logData.LogRequestInfo.RequestClientId,
                    HttpMethod = logData.LogRequestInfo.HttpMethod,
                    TraceId = logData.LogRequestInfo.TraceId,
                    RequestUrl = logData.LogRequestInfo.RequestUrl,
                    IsError = logData.LogReponseInfo.ExceptionInfo.Count > 0 || logData.LogReponseInfo.ValidationInfo.Count >0 ? 1 : 0,
                    Content = logData,
                }).ExecuteReturnSnowflakeId();
            }
        }
    }
}
