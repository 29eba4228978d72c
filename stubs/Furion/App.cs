// Stand-in for Furion's App: options and values read from the configuration that the start sets.
using Microsoft.Extensions.Configuration;

namespace Furion;

public static class App
{
    public static IConfiguration Configuration { get; set; }

    public static TOptions GetOptions<TOptions>() where TOptions : class, new() =>
        Configuration.GetSection(typeof(TOptions).Name).Get<TOptions>() ?? new TOptions();

    public static TOptions GetConfig<TOptions>(string path, bool loadPostConfigure = false) =>
        Configuration.GetSection(path).Get<TOptions>();
}
