namespace CALNELIA.AppMs;

/// <summary>
/// 配置节 MsAppOptions
/// </summary>
public class MsAppOptions
{
    public bool UseIpAccessControl { get; set; }
    public List<string> IpBlackList { get; set; } = new();
    public bool UseLoginErrerLock { get; set; }
    public int AllowLoginMaxErrCount { get; set; }
    /// <summary>
    /// 锁定时长 (分钟)
    /// </summary>
    public int LoginErrerLockDuration { get; set; }
}
