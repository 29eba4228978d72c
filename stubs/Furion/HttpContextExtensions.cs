// Stand-in for Furion's HttpContext extension: the client's address as IPv4.
namespace Microsoft.AspNetCore.Http;

public static class HttpContextExtensions
{
    public static string GetRemoteIpAddressToIPv4(this HttpContext context) =>
        context.Connection.RemoteIpAddress?.MapToIPv4().ToString();
}
