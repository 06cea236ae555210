/*
 * Serves the customer administration actions under api/Company for signed-in callers and forwards
 * every action to CompanyService. The actions cover customer lists and details, saving and
 * deleting, and syncing one or many customers. They also handle similar-customer relations,
 * migrating customers with their requirements and sales orders to a salesperson, merging and
 * releasing merged customers, and contacts, addresses, express accounts and credit sync. The
 * controller holds no state of its own, and its only work beyond forwarding is unpacking the
 * migration input into separate arguments.
 */
using Valrelio.Application.Controller;
using Valrelio.Application;
using Valrelio.Domain;
using Valrelio.Entity;
using Valrelio.Entity.Dtos.OutputDtos;
using Valrelio.Entity.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CompanyController : WebApiBaseController<CompanyService>
    {
        [HttpGet]
        [Route("GetCustomerList")]
        [OptSignature(OptName = "获取客户分页列表")]
        public PageResult<Company> GetCustomerList([FromQuery] CompanyQuery query)
        {
            return Service.GetCustomerList(query);
        }

        [HttpPost]
        [Route("RemoveSimlarRelation")]
        [OptSignature(OptName = "移除相似关系")]
        public string RemoveSimlarRelation(CompanyRelation relation)
        {
            return Service.RemoveSimlarRelation(relation);
        }

        /// <summary>
        /// 获取公司详细
        /// </summary>
        /// <param name="companyID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomer")]
        [OptSignature(OptName = "获取客户详细")]
        public CompanyEx GetCustomer(Guid? companyID)
        {
            return Service.GetCustomer(companyID);
        }

        /// <summary>
        /// 保存公司信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveCustomer")]
        [OptSignature(OptName = "保存客户信息")]
        public async Task<Guid?> SaveCustomer(CompanyEx model)
        {
            // The action awaits the service's task, so the Guid? result is written as the response
            // only after the save has completed.
            return await Service.SaveCustomer(model);
        }

        /// <summary>
        /// 同步客户
        /// </summary>
        /// <param name="companyID"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SyncCustomerData/{companyID}")]
        [OptSignature(OptName = "手动单条同步客户")]
        public async Task<string> SyncCustomerData(Guid companyID)
        {
            // Here companyID is a non-nullable Guid, so the service always receives a value and
            // never null, unlike the Guid? IDs elsewhere in this controller.
            return await Service.SyncCustomerData(companyID);
        }

        /// <summary>
        /// 批量同步客户
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("BatchSyncCustomerData")]
        [OptSignature(OptName = "手动批量同步客户")]
        public async Task<string> BatchSyncCustomerData(Guid?[] companyIDs)
        {
            // The entries are Guid?, so the array can carry nulls alongside real IDs, and they are
            // passed on exactly as received.
            return await Service.BatchSyncCustomerData(companyIDs);
        }

        /// <summary>
        /// 删除公司信息
        /// </summary>
        /// <param name="companyID"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteCompany/{companyID}")]
        [OptSignature(OptName = "删除客户信息")]
        public string DeleteCompany(Guid? companyID)
        {
            return Service.DeleteCompany(companyID);
        }

        /// <summary>
        /// 获取客户资料、需求分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetPMBomMasterList")]
        [OptSignature(OptName = "根据条件获取待迁移的客户需求分页列表")]
        public PageResult<BomMaster> GetPMBomMasterList(BomQuery query)
        {
            // Although this action only reads, it is a POST. Its BomQuery is bound from the
            // request body, not from the query string as in GetCustomerList.
            return Service.GetPMBomMasterList(query);
        }

        /// <summary>
        /// 获取客户资料、销售单分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetPMSalesOrderList")]
        [OptSignature(OptName = "根据条件获取待迁移的销售单分页列表")]
        public PageResult<SalesOrderEx> GetPMSalesOrderList(SalesOrderQuery query)
        {
            // As with GetPMBomMasterList, the SalesOrderQuery filter is read from the POST body.
            return Service.GetPMSalesOrderList(query);
        }


        [HttpPost]
        [Route("MigrationCustomer")]
        [OptSignature(OptName = "迁移客户资料")]
        public string MigrationCustomer(MigrationCustomerInputDto dto)
        {
            // The four DTO fields are passed by position as companyIDs, salerID, bmids and
            // orderIDs, so this order must match the service method's parameters. A null dto
            // throws NullReferenceException here, before the service is called.
            return Service.MigrationCustomer(dto.companyIDs, dto.salerID,dto.bmids,dto.orderIDs);
        }


        /// <summary>
        /// 合并明细
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("CombineCustomer")]
        [OptSignature(OptName = "合并客户信息")]
        public string CombineCustomer(CombineCustomerInputDto dto)
        {
            // Unlike MigrationCustomer, the whole DTO is handed to the service without being
            // unpacked.
            return Service.CombineCustomer(dto);
        }

        /// <summary>
        /// 查询合并信息
        /// </summary>
        /// <param name="companyID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMergedCustomerList")]
        [OptSignature(OptName = "查询合并信息")]
        public List<MergedCustomerOutputDto> GetMergedCustomerList(Guid? companyID)
        {
            return Service.GetMergedCustomerList(companyID);
        }

        /// <summary>
        /// 释放被合并公司
        /// </summary>
        /// <param name="companyID"></param>
        [HttpPost]
        [Route("ReleaseMerged")]
        [OptSignature(OptName = "释放被合并公司")]
        public string ReleaseMerged(Guid? companyID)
        {
            // companyID is a simple type with no slot in the route, so [ApiController] reads it
            // from the query string even though this is a POST.
            return Service.ReleaseMerged(companyID);
        }

		/// <summary>
		/// 保存联系人
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		[HttpPost]
		[Route("SaveContact")]
		[OptSignature(OptName = "保存联系人")]
		public string SaveContact(Contact param)
		{
			return Service.SaveContact(param);
		}

		/// <summary>
		/// 删除联系人
		/// </summary>
		/// <param name="contactId"></param>
		/// <returns></returns>
		[HttpDelete]
		[Route("DelContact/{contactId}")]
		[OptSignature(OptName = "删除联系人")]
		public string DelContact(Guid? contactId)
		{
			// The contactId template has no type constraint, so any segment matches the route and
			// converting it to Guid? is left to model binding.
			return Service.DelContact(contactId);
		}

		/// <summary>
		/// 获取联系人列表
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		[HttpGet]
		[Route("GetContactList")]
		[OptSignature(OptName = "获取联系人列表")]
		public List<Contact> GetContactList([FromQuery] ContactQuery query)
		{
			// [FromQuery] on the parameter binds ContactQuery from query-string keys, because this
			// GET carries no body.
			return Service.GetContactList(query);
		}

		/// <summary>
		/// 获取联系人详情
		/// </summary>
		/// <param name="contactId"></param>
		/// <returns></returns>
		[HttpGet]
		[Route("GetContact")]
		[OptSignature(OptName = "获取联系人详情")]
		public Contact GetContact(Guid? contactId)
		{
			return Service.GetContact(contactId);
		}

		/// <summary>
		/// 保存公司地址
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
        [HttpPost]
        [Route("SaveCompanyAddress")]
        [OptSignature(OptName = "保存公司地址")]
        public string SaveCompanyAddress(CompanyAddress model)
        {
            return Service.SaveCompanyAddress(model);
        }

        /// <summary>
        /// 获取公司地址详情
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCompanyAddress")]
        [OptSignature(OptName = "获取公司地址详情")]
        public CompanyAddress GetCompanyAddress(Guid? id)
        {
            return Service.GetCompanyAddress(id);
        }

        /// <summary>
        /// 获取公司地址列表
        /// </summary>
        /// <param name="id">公司Id</param>
        /// <param name="addressType">地址类型</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCompanyAddressList")]
        [OptSignature(OptName = "获取公司地址列表")]
        public List<CompanyAddressDto> GetCompanyAddressList(Guid? id, int? addressType = null)
        {
            // Both id and addressType come from the query string. When addressType is omitted it
            // stays null, and the service receives it that way.
            return Service.GetCompanyAddressList(id, addressType);
        }

        /// <summary>
        /// 删除公司地址
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DelCompanyAddress/{id}")]
        [OptSignature(OptName = "删除公司地址")]
        public string DelCompanyAddress(Guid? id)
        {
            return Service.DelCompanyAddress(id);
        }
        /// <summary>
        /// 生成客户相似关系
        /// </summary>
        [HttpPost]
        [Route("BatchGenCompanyRelation")]
        [OptSignature(OptName = "批量生成客户相似关系")]
        public void BatchGenCompanyRelation()
        {
            // The action returns void, so the client gets an empty success response once the
            // service call finishes, and any exception from the service turns into an error
            // response.
            Service.BatchGenCompanyRelation();
        }

        /// <summary>
        /// 保存客户快递账号
        /// </summary>
        /// <param name="companyExpressAccountDto"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [OptSignature(OptName = "保存客户快递账号")]
        public async Task<ActionResult<string>> SaveCompanyExpressAccount(CompanyExpressAccountDto companyExpressAccountDto)
        {
            // The [action] token resolves to the method name, so this action answers POST
            // api/Company/SaveCompanyExpressAccount.
            return await Service.SaveCompanyExpressAccount(companyExpressAccountDto);
        }

        /// <summary>
        /// 删除客户快递账号
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("[action]/{id:guid}")]
        [OptSignature(OptName = "删除客户快递账号")]
        public async Task<ActionResult<string>> DeleteCompanyExpressAccount(Guid id)
        {
            // The :guid constraint means a segment that is not a GUID never matches this route, so
            // such a request gets 404 and never reaches the action.
            return await Service.DeleteCompanyExpressAccount(id);
        }

        /// <summary>
        /// 同步客户授信
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [OptSignature(OptName = "同步授信客户")]
        public async Task CompanyCreditSync(DataSyncModel model)
        {
             // [HttpPost] has no template here, so this action answers POST api/Company itself,
             // the controller's base route. It returns a bare Task, so the response has no body
             // once the await completes.
             await Service.CompanyCreditSync(model);
        }
    }
}
