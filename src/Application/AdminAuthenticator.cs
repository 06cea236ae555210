/*
 * Authenticates requests by bearer token. The text after "Bearer " is looked up in Redis under a
 * "Token:" key, and the stored user name becomes the Name claim of the principal. CurrentUser then
 * turns that name into an AdminUser row through the injected database context.
 */
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace Valrelio.Application;

/// <summary>认证处理器：请求头 Authorization: Bearer 令牌，Redis 中 Token:令牌 存放管理员用户名</summary>
public class AdminAuthenticator(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    public const string SchemeName = "Bearer";

    public RedisService Redis { get; set; }
    public ValrelioDbContext Db { get; set; }

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var header = Request.Headers.Authorization.ToString();
        // A header without the case-sensitive "Bearer " prefix gives NoResult rather than Fail, so
        // other schemes or anonymous endpoints still apply.
        if (!header.StartsWith("Bearer ")) return Task.FromResult(AuthenticateResult.NoResult());
        // header[7..] drops the seven-character prefix, so "Bearer abc " becomes the key
        // "Token:abc".
        string userName = Redis.Get("Token:" + header[7..].Trim());
        if (string.IsNullOrEmpty(userName)) return Task.FromResult(AuthenticateResult.Fail("令牌无效"));
        var identity = new ClaimsIdentity([new Claim(ClaimTypes.Name, userName)], SchemeName);
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
    }

    /// <summary>当前登录的管理员</summary>
    public AdminUser CurrentUser
    {
        get
        {
            // Null when there is no HttpContext or the signed-in identity has no name claim, and
            // then no database query runs.
            var name = Context?.User.Identity?.Name;
            return name == null ? null : Db.Set<AdminUser>().FirstOrDefault(u => u.UserName == name);
        }
    }
}
