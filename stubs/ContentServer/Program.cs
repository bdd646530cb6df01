// Stand-in for the content server: serves a folder's files over HTTP on a loopback address, HEAD
// and Range requests included, through ASP.NET Core's static files.
// dotnet run --project stubs/ContentServer -- [--root DIR] [--urls http://127.0.0.1:8080]
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class ContentServer
{
    public static void Main(string[] args)
    {
        WebApplication app = Start(args);
        app.WaitForShutdown();
    }

    /// <summary>Starts serving and returns the running server; --root defaults to ../content, which under dotnet run is stubs/content.</summary>
    public static WebApplication Start(params string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        string root = builder.Configuration["root"] ?? "../content";
        WebApplication app = builder.Build();
        app.Urls.Add(builder.Configuration["urls"] ?? "http://127.0.0.1:8080");
        app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(System.IO.Path.GetFullPath(root)),
            ServeUnknownFileTypes = true
        });
        app.Start();
        return app;
    }
}
