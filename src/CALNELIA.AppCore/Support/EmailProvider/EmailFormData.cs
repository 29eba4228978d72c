/*
 * An email to send: recipient address, subject and HTML content, plus a template code and template
 * parameters.
 */
namespace CALNELIA.AppCore.Support.EmailProvider;

public class EmailFormData
{
    public string Subject { get; set; }
    public string TemplateCode { get; set; }
    public object TemplateParams { get; set; }
    public string Content { get; set; }
    public string Email { get; set; }
}
