/*
 * Sends mail over SMTP using the host, port and sender address read from the EmailProvider
 * configuration section, and turns the outcome into an ApiResult with code 200 or 500.
 */
using System.Net.Mail;
using CALNELIA.AppCore.ApiResult;
using Microsoft.Extensions.Configuration;

namespace CALNELIA.AppCore.Support.EmailProvider;

/// <summary>
/// SMTP邮件发送, 配置节 EmailProvider (Host, Port, From)
/// </summary>
public class SmtpEmailProvider : IEmailProvider
{
    private readonly IConfigurationSection Settings;

    public SmtpEmailProvider(IConfiguration configuration) => Settings = configuration.GetSection("EmailProvider");

    public async Task<ApiResult<object>> Send(EmailFormData data)
    {
        try
        {
            // A new client is created for each call and disposed at the end; a missing Port
            // setting reads as 0.
            using var client = new SmtpClient(Settings["Host"], Settings.GetValue<int>("Port"));
            using var message = new MailMessage(Settings["From"], data.Email, data.Subject, data.Content) { IsBodyHtml = true };
            await client.SendMailAsync(message);
            return new ApiResult<object>() { Code = 200 };
        }
        catch (Exception e)
        {
            // Any failure, from bad settings to an SMTP error, comes back as Code 500 carrying the
            // exception message, so IsSuccess() is false.
            return new ApiResult<object>() { Code = 500, Msg = e.Message };
        }
    }
}
