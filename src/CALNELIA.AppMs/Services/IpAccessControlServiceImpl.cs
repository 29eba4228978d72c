/*
 * Allows an IP unless it appears in the configured blacklist.
 */
using Microsoft.Extensions.Options;

namespace CALNELIA.AppMs.Services;

/// <summary>
/// IP访问控制: 黑名单中的IP禁止访问
/// </summary>
public class IpAccessControlServiceImpl : IIpAccessControlService
{
    private readonly IOptionsMonitor<MsAppOptions> MsAppOptions;

    public IpAccessControlServiceImpl(IOptionsMonitor<MsAppOptions> msAppOptions)
    {
        MsAppOptions = msAppOptions;
    }

    /// <summary>
    /// CurrentValue is read on every call, so blacklist changes picked up by the options monitor
    /// apply at the next check; matching is an exact string comparison.
    /// </summary>
    public bool VerifyAccess(string ip) => !MsAppOptions.CurrentValue.IpBlackList.Contains(ip);
}
