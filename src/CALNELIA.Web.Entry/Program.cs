/*
 * Configures and starts the web host. It binds MsAppOptions and registers the database client, the
 * email provider and the log provider as singletons and the application services as transients. It
 * then adds the logging filter to all controllers and runs the IP access middleware ahead of
 * controller routing.
 */
using System.Text.Encodings.Web;
using CALNELIA.AppCore.Logging;
using CALNELIA.AppCore.Support.EmailProvider;
using CALNELIA.AppMs;
using CALNELIA.AppMs.Middlewares;
using CALNELIA.AppMs.Services;
using Furion;
using SqlSugar;

var builder = WebApplication.CreateBuilder(args);
// Set before the services are built so that Furion's static App reads the same configuration.
App.Configuration = builder.Configuration;
builder.Services.Configure<MsAppOptions>(builder.Configuration.GetSection(nameof(MsAppOptions)));
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping);
builder.Services.AddDistributedMemoryCache();
builder.Services.AddSingleton<ISqlSugarClient, SqlSugarClient>();
builder.Services.AddSingleton<IEmailProvider, SmtpEmailProvider>();
builder.Services.AddSingleton<ISystemLogProvider, RequestLogServiceProvider>();
builder.Services.AddTransient<IIpAccessControlService, IpAccessControlServiceImpl>();
builder.Services.AddTransient<ILoginLogService, LoginLogServiceImpl>();
builder.Services.AddTransient<ILoginService, LoginServiceImpl>();
builder.Services.AddTransient<IMsMemberService, MsMemberServiceImpl>();
builder.Services.AddTransient<IMsSystemService, MsSystemServiceImpl>();
builder.Services.AddTransient<IOperateLogService, OperateLogServiceImpl>();
// Applies the logging filter globally to every controller action.
builder.Services.AddControllers(options => options.Filters.Add<MKLoggingMonitorFilter>());

var app = builder.Build();
// Placed before MapControllers so that it runs ahead of the controller endpoints.
app.UseIpAccessControlMiddleware();
app.MapControllers();
app.Run();
