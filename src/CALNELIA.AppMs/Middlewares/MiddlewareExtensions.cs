/*
 * Adds IpAccessControlMiddleware to the pipeline. It sees only requests that reach its position,
 * so registering it early keeps denied requests away from later middleware.
 */
using Microsoft.AspNetCore.Builder;

namespace CALNELIA.AppMs.Middlewares
{
    public static class MiddlewareExtensions
    {
        /// <summary>
        /// 注册IP访问控制中间件
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        public static IApplicationBuilder UseIpAccessControlMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<IpAccessControlMiddleware>();
        }
    }
}
