/*
 * Stored request log row: flat copies of the request fields, an int error flag, and the whole
 * MKLoggingData kept as Content.
 */
using CALNELIA.AppCore.Logging;

namespace CALNELIA.AppMs.Entity;

public class RequestLog : BaseEntity
{
    public long TimeOperationElapsedMilliseconds { get; set; }
    public string ClientId { get; set; }
    public string HttpMethod { get; set; }
    public string TraceId { get; set; }
    public string RequestUrl { get; set; }
    public int IsError { get; set; }
    public MKLoggingData Content { get; set; }
}
