/*
 * Receives payloads pushed from the ERP system and hands each one unchanged to a domain service
 * that stores it on the mall side: RFQ bills, sales orders, removal and restoration of customer
 * salespeople, and daily exchange rates. The controller keeps no state of its own and only returns
 * what the service returns.
 */
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Mvc;
namespace Valrelio.Admin.WebAPI.Controllers;

[Route("api/[controller]")]
[ApiController]
public class ERPController : WebApiBaseController
{
	/// <summary>
	/// Each action reads one of these settable properties directly, so the matching service must be
	/// assigned before a request reaches it.
	/// </summary>
	public RFQService rfqService { get; set; }
	public OrderService orderService { get; set; }
	public CompanyService companyService { get; set; }
	public ExchangeRateService exchangeRateService { get; set; }
	/// <summary>
	/// 接收ERP的RFQ，保存到Mall
	/// </summary>
	/// <returns></returns>
	[HttpPost("PushRFQData")]
	public string PushRFQData(ErpToMallBomMaster result)
	{
		return rfqService.PushRFQData(result);
	}
	/// <summary>
	/// 接收ERP的Order（包含正常订单、Sample订单），保存到Mall
	/// </summary>
	/// <returns></returns>
	[HttpPost("PushErpOrderToMall")]
	public string PushErpOrderToMall(ErpToMallSalesOrder result)
	{
		return orderService.PushErpOrderToMall(result);
	}
	/// <summary>
	/// 接收ERP的取消Customer区域业务员指派信息
	/// </summary>
	/// <returns></returns>
	[HttpPost("RemoveSalerFromCustomer")]
	public string RemoveSalerFromCustomer(List<Guid?> companyIds)
	{
		return companyService.RemoveSalerFromCustomer(companyIds);
	}
	/// <summary>
	/// 接收ERP的恢复Customer区域业务员指派信息
	/// </summary>
	/// <returns></returns>
	[HttpPost("ResetSalerOfCustomer")]
	public string ResetSalerOfCustomer(List<ErpToMallCustomer> list)
	{
		return companyService.ResetSalerOfCustomer(list);
	}

	/// <summary>
	/// 每日汇率推送
	/// </summary>
	/// <returns></returns>
	[HttpPost("PushExchangeRateToMall")]
	public async Task<string> PushExchangeRateToMall(ErpToMallExchangeRate result)
	{
		return await exchangeRateService.PushExchangeRateToMall(result);
	}
}
