/*
 * Posts a JSON body to the ERP and turns its reply into an empty string on success, or into a
 * failure message holding the reply text.
 */
using Newtonsoft.Json.Linq;
using TALVARIO.Util;

namespace Valrelio.Application;

/// <summary>向 ERP（Erp:Url）推送数据：POST JSON 到 Erp:Url + path，ERP 回答 {"State": true} 表示成功</summary>
public class ErpService
{
    /// <summary>
    /// One static client is shared by every instance; a request that runs past 30 seconds ends in
    /// an exception rather than a message.
    /// </summary>
    static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };

    public IConfiguration Configuration { get; set; }

    /// <summary>成功返回 ""，否则返回原因</summary>
    public string Post(string path, object data)
    {
        var content = new StringContent(data.ToJsonString(), System.Text.Encoding.UTF8, "application/json");
        // TrimEnd drops trailing slashes from Erp:Url, so a path starting with a slash joins
        // without doubling it.
        using var response = Http.PostAsync(Configuration["Erp:Url"].TrimEnd('/') + path, content).Result;
        var text = response.Content.ReadAsStringAsync().Result;
        // The body is parsed only after a success status, so an error response comes back as text
        // instead of being parsed.
        return response.IsSuccessStatusCode && JObject.Parse(text).Value<bool>("State") ? "" : "ERP同步失败：" + text;
    }
}
