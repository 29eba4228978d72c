/*
 * Generic API response envelope holding a code, message and payload, where success means Code
 * equals 200.
 */
namespace CALNELIA.AppCore.ApiResult;

/// <summary>
/// API统一返回
/// </summary>
public class ApiResult<T>
{
    public int Code { get; set; }
    public string Msg { get; set; }
    public T Data { get; set; }

    public bool IsSuccess() => Code == 200;
}
