/*
 * Pairs the request part and the response part of one logged request.
 */
namespace CALNELIA.AppCore.Logging;

public class MKLoggingData
{
    public LogRequestInfo LogRequestInfo { get; set; }
    public LogReponseInfo LogReponseInfo { get; set; }
}
