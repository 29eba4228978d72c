/*
 * Action filter that times each controller action, then builds one MKLoggingData from the request,
 * the model validation errors and any exception the action raised, and hands it to every
 * ISystemLogProvider registered in the request's services. Each provider gets WriteRequestLog for
 * every request and WriteErrorLog as well when the action failed.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;

namespace CALNELIA.AppCore.Logging;

/// <summary>
/// 请求日志监听, 交给每个 ISystemLogProvider
/// </summary>
public class MKLoggingMonitorFilter : IAsyncActionFilter
{
    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        // Started before next() so the elapsed time covers the action and any filters that run
        // inside this one; for example, a 120 ms action logs about 120.
        var stopwatch = Stopwatch.StartNew();
        var executed = await next();
        var httpContext = context.HttpContext;
        var logData = new MKLoggingData()
        {
            LogRequestInfo = new LogRequestInfo()
            {
                TimeOperationElapsedMilliseconds = stopwatch.ElapsedMilliseconds,
                RequestClientId = httpContext.Connection.RemoteIpAddress?.ToString(),
                HttpMethod = httpContext.Request.Method,
                TraceId = httpContext.TraceIdentifier,
                RequestUrl = httpContext.Request.GetDisplayUrl()
            },
            LogReponseInfo = new LogReponseInfo()
            {
                ValidationInfo = context.ModelState.Values.SelectMany(state => state.Errors).Select(error => error.ErrorMessage).ToList()
            }
        };
        // The exception is not marked handled here, so it keeps propagating after it has been
        // logged.
        if (executed.Exception != null) logData.LogReponseInfo.ExceptionInfo.Add(executed.Exception.ToString());
        foreach (var provider in httpContext.RequestServices.GetServices<ISystemLogProvider>())
        {
            provider.WriteRequestLog(logData);
            if (executed.Exception != null) provider.WriteErrorLog(logData, executed.Exception);
        }
    }
}
