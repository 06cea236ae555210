/*
 * Answers GET api/Home/index with a fixed string, and holds several services as public settable
 * properties for injection.
 */
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;

namespace Valrelio.Admin.WebAPI.Controllers;

[Route("api/[controller]")]
[ApiController]
public class HomeController : WebApiBaseController
{
	[HttpGet("index")]
	public async Task<string> Index()
	{
		return "abc";
	}
	public RedisService redisService { get; set; }
	public AdminAuthenticator authenticator { get; set; }
	public IMenuService menuService { get; set; }
	public IHttpContextAccessor httpContextAccessor { get; set; }
	public IHostEnvironment environment { get; set; }
	public HomeService homeService { get; set; }
}
