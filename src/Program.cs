/*
 * Builds and runs the admin web API on Autofac, which registers the controllers and every type
 * whose name ends in Service, plus AdminAuthenticator and RedisService, with property injection.
 * Controllers get an exception-log filter and a convention that binds collection parameters from
 * the body; SQLite backs ValrelioDbContext, Redis is one shared connection and a custom scheme
 * authenticates requests. Before serving, it fixes the web root, creates the schema if the
 * database is absent and starts the job scheduler, which it shuts down when the app stops; the
 * partial Program class lets test hosts reference this entry point.
 */
using System.Collections;
using System.Text;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.EntityFrameworkCore;
using RAZR.Util;
using StackExchange.Redis;

// Makes legacy code-page encodings available to Encoding.GetEncoding, which otherwise offers only
// a few built-in encodings.
Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var builder = WebApplication.CreateBuilder(args);
// Stored statically before registration; the AddDbContext call below reads it back.
ValrelioDbContext.ConnectionString = builder.Configuration.GetConnectionString("Default");

builder.Host.UseServiceProviderFactory(new AutofacServiceProviderFactory());
builder.Host.ConfigureContainer<ContainerBuilder>(container =>
{
    var assembly = typeof(Program).Assembly;
    // These registrations reach controllers only because AddControllersAsServices is called below;
    // otherwise MVC would create controllers itself and skip property injection.
    container.RegisterAssemblyTypes(assembly).Where(t => typeof(ControllerBase).IsAssignableFrom(t)).PropertiesAutowired();
    // InstancePerLifetimeScope gives one instance per request scope.
    container.RegisterAssemblyTypes(assembly)
        .Where(t => t.Name.EndsWith("Service") || t == typeof(AdminAuthenticator) || t == typeof(RedisService))
        .AsSelf().AsImplementedInterfaces().PropertiesAutowired().InstancePerLifetimeScope();
});

builder.Services.AddControllers(options =>
{
    options.Filters.Add<ExceptionLogFilter>();
    // Keeps the Async suffix in action names, so routes include it.
    options.SuppressAsyncSuffixInActionNames = false;
    options.Conventions.Add(new BodyListConvention());
}).AddControllersAsServices();
builder.Services.AddDbContext<ValrelioDbContext>(options => options.UseSqlite(ValrelioDbContext.ConnectionString));
// The factory runs on first resolution, so Redis is contacted when something first needs it, not
// at startup.
builder.Services.AddSingleton<IConnectionMultiplexer>(_ => ConnectionMultiplexer.Connect(builder.Configuration["Redis:Configuration"]));
builder.Services.AddHttpContextAccessor();
builder.Services.AddAuthentication(AdminAuthenticator.SchemeName)
    .AddScheme<AuthenticationSchemeOptions, AdminAuthenticator>(AdminAuthenticator.SchemeName, null);
builder.Services.AddAuthorization();

var app = builder.Build();
// WebRootPath is null when no wwwroot folder exists, hence the fallback under the content root.
CommonUtils.WebRoot = app.Environment.WebRootPath ?? Path.Combine(app.Environment.ContentRootPath, "wwwroot");
// EnsureCreated builds the schema only for a missing database and changes nothing in an existing
// one.
using (var scope = app.Services.CreateScope())
    scope.ServiceProvider.GetRequiredService<ValrelioDbContext>().Database.EnsureCreated();
await JobRunner.Start();
// Blocks application stop until the scheduler has shut down.
app.Lifetime.ApplicationStopping.Register(() => JobRunner.Scheduler.Shutdown().AsTask().Wait());

// CreateDirectory makes sure the folder exists, since PhysicalFileProvider needs an existing root.
app.UseStaticFiles(new StaticFileOptions { FileProvider = new Microsoft.Extensions.FileProviders.PhysicalFileProvider(Directory.CreateDirectory(CommonUtils.WebRoot).FullName) });
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

/// <summary>未标注来源的数组、列表参数从请求体（JSON）绑定</summary>
class BodyListConvention : IActionModelConvention
{
    public void Apply(ActionModel action)
    {
        // String is excluded because it implements IEnumerable; any other collection, such as a
        // Guid[], with no binding-source attribute is read from the JSON body.
        foreach (var parameter in action.Parameters.Where(p => p.ParameterType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.ParameterType)
                     && !p.Attributes.OfType<IBindingSourceMetadata>().Any()))
            (parameter.BindingInfo ??= new BindingInfo()).BindingSource = BindingSource.Body;
    }
}

public partial class Program { }
