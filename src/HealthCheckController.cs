/*
 * Offers anonymous endpoints. Ping always answers "Pong". The second action runs the product
 * service's AutoPart job only when the supplied key equals a fixed string, and returns nothing
 * either way.
 */
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]/[action]")]
    [AllowAnonymous]
    public class HealthCheckController : WebApiBaseController
    {
        public ProductService service { get; set; }
        [HttpGet]
        public IActionResult Ping(string saveKey = null)
        {
            return Ok("Pong");
        }

        [HttpGet]
        public async Task ReSetEasyBomToken(string key = null)
        {
            if (string.IsNullOrEmpty(key) || !key.Equals("<HEALTH_CHECK_KEY>")) return;

            await service.AutoPart("max", false, false, false, 10);
        }
    }
}
