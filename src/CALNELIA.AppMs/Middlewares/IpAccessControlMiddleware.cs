/*
 * Filters incoming requests by client IPv4 address. When the current options enable IP access
 * control and an IIpAccessControlService is registered, a request whose address that service
 * rejects gets a JSON ApiResult and goes no further. Every other request continues down the
 * pipeline.
 */
using CALNELIA.AppCore.ApiResult;
using CALNELIA.AppMs.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Threading.Tasks;

namespace CALNELIA.AppMs.Middlewares
{
    /// <summary>
    /// IP访问控制中间件
    /// </summary>
    public class IpAccessControlMiddleware
    {
        private readonly RequestDelegate NextFunc;
        private readonly ILogger<IpAccessControlMiddleware> Log;
        /// <summary>
        /// Read through CurrentValue on each request, so a change to UseIpAccessControl takes
        /// effect without a restart.
        /// </summary>
        private readonly IOptionsMonitor<MsAppOptions> MsAppOptions;
        public IpAccessControlMiddleware(RequestDelegate next, ILogger<IpAccessControlMiddleware> logger, IOptionsMonitor<MsAppOptions> msAppOptions)
        {
            this.NextFunc = next;
            this.Log = logger;
            this.MsAppOptions = msAppOptions;
        }
        public async Task InvokeAsync(HttpContext context)
        {
            bool result = true;
            // 获取访问IP
            string accessIp = context.GetRemoteIpAddressToIPv4();
            // 仅判断开启IP访问控制的情况
            if (this.MsAppOptions.CurrentValue.UseIpAccessControl)
            {
                // Resolved from the request's scope each time; if no service is registered, the
                // request is allowed.
                IIpAccessControlService ipAccessService = context.RequestServices.GetService<IIpAccessControlService>();
                if (ipAccessService != null)
                {
                    // IP访问控制服务未禁止时，才继续下一步
                    if (!ipAccessService.VerifyAccess(accessIp))
                    {
                        result =false;
                    }
                }
            }
            if (result)
            {
                await NextFunc(context);
            }
            else
            {
                Log.LogInformation($"IP:{accessIp} 访问被拒绝");
                // API统一返回
                await context.Response.WriteAsJsonAsync(new ApiResult<object>() { Code = 403, Msg = "拒绝访问" });
            }
        }
    }
}
