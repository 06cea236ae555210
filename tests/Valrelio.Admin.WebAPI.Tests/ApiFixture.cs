using System.Diagnostics;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Valrelio.Domain;

namespace Valrelio.Admin.WebAPI.Tests;

/// <summary>Starts the real Program on a fresh SQLite file and signs in "admin" through stubs/signin.sh.</summary>
public class ApiFixture : IDisposable
{
    public static readonly string Root = FindRoot();
    /// <summary>The seed admin that the fixture signs in as.</summary>
    public static readonly Guid Admin = new("00000000-0000-0000-0000-000000000001");
    readonly string dbFile = Path.Combine(Path.GetTempPath(), $"valrelio-test-{Guid.NewGuid():N}.db");
    public WebApplicationFactory<Program> Factory { get; }
    public HttpClient Client { get; }

    public ApiFixture()
    {
        Environment.SetEnvironmentVariable("ConnectionStrings__Default", $"Data Source={dbFile}");
        Factory = new WebApplicationFactory<Program>();
        Client = Factory.CreateClient();
        Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SignIn("admin"));
    }

    static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static string SignIn(string userName)
    {
        var process = Process.Start(new ProcessStartInfo("bash", $"stubs/signin.sh {userName}") { WorkingDirectory = Root, RedirectStandardOutput = true });
        var token = process.StandardOutput.ReadToEnd().Trim();
        process.WaitForExit();
        return token;
    }

    /// <summary>Runs code against the program's own database, e.g. to seed rows the storefront writes.</summary>
    public T Db<T>(Func<ValrelioDbContext, T> action)
    {
        using var scope = Factory.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ValrelioDbContext>();
        var result = action(db);
        db.SaveChanges();
        return result;
    }

    public async Task<T> Get<T>(string url) => await Read<T>(await Client.GetAsync(url));

    public async Task<T> Post<T>(string url, object body) => await Read<T>(await Client.PostAsJsonAsync(url, body));

    /// <summary>The bodies the ERP stand-in received on a path, oldest first.</summary>
    public static async Task<List<string>> ErpReceived(string path)
    {
        using var http = new HttpClient();
        var all = System.Text.Json.JsonDocument.Parse(await http.GetStringAsync("http://127.0.0.1:5100/received")).RootElement;
        return all.EnumerateArray().Where(r => r.GetProperty("path").GetString() == path).Select(r => r.GetProperty("body").GetRawText()).ToList();
    }

    public async Task<T> Put<T>(string url, object body) => await Read<T>(await Client.PutAsJsonAsync(url, body));

    /// <summary>Posts one file as a multipart form, as the admin front end uploads.</summary>
    public async Task<T> Upload<T>(string url, string fileName, byte[] content)
    {
        var form = new MultipartFormDataContent { { new ByteArrayContent(content), "file", fileName } };
        return await Read<T>(await Client.PostAsync(url, form));
    }

    /// <summary>Uploads CSV text as a .csv file.</summary>
    public Task<T> UploadCsv<T>(string url, string csv) => Upload<T>(url, "upload.csv", System.Text.Encoding.UTF8.GetBytes(csv));

    public async Task<string> Delete(string url) => await Read<string>(await Client.DeleteAsync(url));

    /// <summary>A string result comes as plain text, anything else as JSON.</summary>
    static async Task<T> Read<T>(HttpResponseMessage response)
    {
        response.EnsureSuccessStatusCode();
        if (response.StatusCode == System.Net.HttpStatusCode.NoContent) return default;
        return typeof(T) == typeof(string) ? (T)(object)await response.Content.ReadAsStringAsync() : await response.Content.ReadFromJsonAsync<T>();
    }

    public void Dispose()
    {
        Factory.Dispose();
        File.Delete(dbFile);
    }
}

[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFixture> { }
