/*
 * Decides from an IP address string whether access is allowed.
 */
namespace CALNELIA.AppMs.Services;

public interface IIpAccessControlService
{
    bool VerifyAccess(string ip);
}
