// Stand-in for the RenleBex portal API (not available here): setup, token check, error handling, routes by area.
using Api;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.AddCors(o => o.AddDefaultPolicy(p => p.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));
builder.Services.Configure<RouteHandlerOptions>(o => o.ThrowOnBadRequest = true);
builder.Services.AddSingleton(_ => Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
builder.Services.AddSingleton<Tokens>();
var app = builder.Build();
app.UseCors();

string[] open = ["/users/authenticate", "/users/password/requestreset", "/users/password/reset", "/users/password/validatereset"];
app.Use(async (ctx, next) =>
{
    var path = ctx.Request.Path.Value.TrimEnd('/');
    if (!open.Contains(path, StringComparer.OrdinalIgnoreCase) && !path.StartsWith("/docs/", StringComparison.OrdinalIgnoreCase))
    {
        var auth = ctx.Request.Headers.Authorization.ToString();
        var user = auth.StartsWith("Bearer ") ? ctx.RequestServices.GetRequiredService<Tokens>().Read(auth[7..]) : null;
        if (user == null) { ctx.Response.StatusCode = 401; return; }
        ctx.Items["user"] = user;
    }
    var gate = ctx.RequestServices.GetRequiredService<Store>().Gate; // one request at a time: the lists are plain
    await gate.WaitAsync();
    try { await next(); }
    catch (Exception e) when (e is Refused or BadHttpRequestException)
    {
        ctx.Response.StatusCode = 400;
        await ctx.Response.WriteAsJsonAsync(new { message = e.Message });
    }
    finally { gate.Release(); }
});

app.MapAuthRoutes();
app.MapLocalityRoutes();
app.MapProductRoutes();
app.MapDashboardRoutes();
app.MapOperatorRoutes();
app.MapAdminRoutes();
app.MapNotificationRoutes();
app.MapOperationRoutes();
app.MapReportRoutes();
app.MapSupplierRoutes();
app.Run();

public partial class Program { }
