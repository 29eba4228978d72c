/*
 * Request-side log details: elapsed milliseconds, the client's remote address as text, the HTTP
 * method, the trace identifier and the full request URL.
 */
namespace CALNELIA.AppCore.Logging;

public class LogRequestInfo
{
    public long TimeOperationElapsedMilliseconds { get; set; }
    public string RequestClientId { get; set; }
    public string HttpMethod { get; set; }
    public string TraceId { get; set; }
    public string RequestUrl { get; set; }
}
