// Stand-in for the course server: the screen-recorder list from recorders.json, licence lookups (a
// licence server's stand-in: every key is refused with a message) and session videos served from the
// folder given as --videos. Listens on loopback port 5080 unless --urls says otherwise.
using Microsoft.Extensions.FileProviders;

CourseServer.Create(args).Run();

public static class CourseServer
{
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (builder.Configuration["urls"] == null)
        {
            builder.WebHost.UseUrls("http://localhost:5080");
        }
        var app = builder.Build();
        app.MapGet("/api/recorders", () => Results.File(Path.Combine(AppContext.BaseDirectory, "recorders.json"), "application/json"));
        app.MapGet("/api/course", (string license, string deviceId) =>
            new { Data = (object)null, CourseTitle = (string)null, Message = $"لایسنس {license} معتبر نیست" });
        var videos = app.Configuration["videos"];
        if (videos != null)
        {
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.GetFullPath(videos)), RequestPath = "/videos" });
        }
        return app;
    }
}
