/*
 * Response-side log details: exception texts and validation messages, both lists starting empty.
 */
namespace CALNELIA.AppCore.Logging;

public class LogReponseInfo
{
    public List<string> ExceptionInfo { get; set; } = new();
    public List<string> ValidationInfo { get; set; } = new();
}
