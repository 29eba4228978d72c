/*
 * Sends one email and reports the outcome as an ApiResult instead of throwing.
 */
using CALNELIA.AppCore.ApiResult;

namespace CALNELIA.AppCore.Support.EmailProvider;

public interface IEmailProvider
{
    Task<ApiResult<object>> Send(EmailFormData data);
}
