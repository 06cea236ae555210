using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
	/// <summary>
	/// 运费控制器
	/// </summary>
	[Route("api/[controller]")]
	[ApiController]
	[Authorize]
	public class FreightTemplateController : WebApiBaseController<FreightTemplateService>
	{
		#region 运费价格表

		/// <summary>
		/// 获取运费定价列表
		/// </summary>
		/// <returns></returns>
		[HttpGet("GetFreightPricingList")]
		[OptSignature(OptName = "获取运费定价列表")]
		public PageResult<FreightPricingEx> GetFreightPricingList([FromQuery] FreightPricingQuery query)
			=> Service.GetFreightPricingList(query);

		/// <summary>
		/// 获取运费定价详情
		/// </summary>
		/// <returns></returns>
		[HttpGet("GetFreightPricingDetail")]
		[OptSignature(OptName = "获取运费定价详情")]
		public FreightPricing GetFreightPricingDetail(string code)
			=> Service.GetFreightPricingDetail(code);

		/// <summary>
		/// 保存运费定价信息
		/// </summary>
		/// <returns></returns>
		[HttpPost("SaveFreightPricing")]
		[OptSignature(OptName = "保存运费定价信息")]
		public string SaveFreightPricing(FreightPricing model)
			=> Service.SaveFreightPricing(model);

		/// <summary>
		/// 批量导入运费定价
		/// </summary>
		/// <returns></returns>
		[HttpPost("BatchImportFreightPricing")]
		[OptSignature(OptName = "批量导入运费定价")]
		public string BatchImportFreightPricing()
			=> Service.BatchImportFreightPricing();

		/// <summary>
		/// 删除运费定价
		/// </summary>
		/// <param name="code">编码</param>
		/// <returns></returns>
		[HttpDelete("DelFreightPricing/{code}")]
		[OptSignature(OptName = "删除运费定价")]
		public string DelFreightPricing(string code)
			=> Service.DelFreightPricing(code);

		#endregion 运费价格表
		#region 运费模板

		/// <summary>
		/// 获取运费模板区间
		/// </summary>
		/// <returns></returns>
		[HttpGet("GetFreightTemplateGears")]
		public List<decimal?> GetFreightTemplateGears()
			=> Service.GetFreightTemplateGears();

		/// <summary>
		/// 获取运费模板分页列表
		/// </summary>
		/// <returns></returns>
		[HttpGet("GetFreightTemplateList")]
		[OptSignature(OptName = "获取运费模板分页列表")]
		public PageResult<FreightTemplate> GetFreightTemplateList([FromQuery] FreightTemplateQuery query)
			=> Service.GetFreightTemplateList(query);

		/// <summary>
		/// 获取运费模板详情
		/// </summary>
		/// <returns></returns>
		[HttpGet("GetFreightTemplateDetail")]
		[OptSignature(OptName = "获取运费模板详情")]
		public FreightTemplate GetFreightTemplateDetail(int id)
			=> Service.GetFreightTemplateDetail(id);

		/// <summary>
		/// 保存运费模板
		/// </summary>
		/// <returns></returns>
		[HttpPost("SaveFreightTemplate")]
		[OptSignature(OptName = "保存运费模板")]
		public string SaveFreightTemplate(FreightTemplate model)
			=> Service.SaveFreightTemplate(model);

		/// <summary>
		/// 删除运费模板
		/// </summary>
		/// <param name="id">id编号</param>
		/// <returns></returns>
		[HttpDelete("DelFreightTemplate/{id}")]
		[OptSignature(OptName = "删除运费模板模板")]
		public string DelFreightTemplate(int? id)
			=> Service.DelFreightTemplate(id);

		/// <summary>
		/// 修改国家关联的运费模板
		/// </summary>
		[HttpPost("UpdateCountryAssociatedFreightTemplate")]
		[OptSignature(OptName = "修改国家关联的运费模板")]
		public string UpdateCountryAssociatedFreightTemplate(FreightTemplateInputDto dto)
			=> Service.UpdateCountryAssociatedFreightTemplate(dto);

		#endregion 运费模板

	}
}
