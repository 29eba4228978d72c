namespace CALNELIA.AppCore;

/// <summary>
/// 应用信息
/// </summary>
public class MkAppInfo
{
    public string Name { get; set; }
}
