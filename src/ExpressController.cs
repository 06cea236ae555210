/*
 * Exposes create, update, delete and paged-list operations for express records. Each action awaits
 * the matching async method on the service from the base class and returns its result unchanged,
 * and the route segment comes from the action name.
 */
using Valrelio.Application.Controller;
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;
namespace Valrelio.Admin.WebAPI.Controllers;

[Route("api/[controller]/[action]")]
[ApiController]
[Authorize]
public class ExpressController : WebApiBaseController<ExpressService>
{
	[HttpPost]
	public async Task<string> AddExpress(AddExpressDto dto)
	{
		return await Service.AddExpressAsync(dto);
	}

	[HttpPost]
	public async Task<string> UpdateExpress(UpdateExpressDto dto)
	{
		return await Service.UpdateExpressAsync(dto);
	}

	[HttpDelete]
	public async Task<string> DelExpress(Guid id)
	{
		return await Service.DelExpressAsync(id);
	}

	[HttpGet]
	public async Task<PageResult<Express>> GetExpressPageListAsync([FromQuery] GetExpressPageListDto dto)
	{
		return await Service.GetExpressPageListAsync(dto);
	}
}
