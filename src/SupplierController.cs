/*
 * Provides endpoints to create, update, delete and read suppliers and their contacts. Each action
 * awaits the matching asynchronous method on the SupplierService from the base controller and
 * returns its result without change. The class route api/Supplier/[action] uses the method name as
 * the last path segment, so renaming a method changes its URL. Under [ApiController], the DTO
 * parameters on POST actions bind from the JSON body. The Guid? identifiers on GET and DELETE
 * actions bind from the query string. [Authorize] applies to every action.
 */
using Valrelio.Application;
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// The [action] token becomes the method name, so AddSupplier is served at
    /// api/Supplier/AddSupplier.
    /// </summary>
    [Route("api/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class SupplierController : Application.Controller.WebApiBaseController<SupplierService>
    {

        /// <summary>
        /// 新增供应商
        /// </summary>
        /// <param name="dto"></param>
        /// <returns>供应商Id</returns>
        [HttpPost]
        public async Task<Guid?> AddSupplier(AddSupplierDto dto)
        {
            return await Service.AddSupplierAsync(dto);
        }

        /// <summary>
        /// 修改供应商
        /// </summary>
        /// <param name="dto"></param>
        /// <returns>结果或异常信息</returns>
        [HttpPost]
        public async Task<string> UpdateSupplier(UpdateSupplierDto dto)
        {
            return await Service.UpdateSupplierAsync(dto);
        }

        /// <summary>
        /// 删除供应商
        /// </summary>
        /// <param name="supplierId">供应商Id</param>
        /// <returns>结果或异常信息</returns>
        [HttpDelete]
        public async Task<string> DelSupplier(Guid? supplierId)
        {
            // supplierId is nullable, so a request without it reaches DelSupplierAsync with null,
            // and that method decides how to respond.
            return await Service.DelSupplierAsync(supplierId);
        }

        /// <summary>
        /// 供应商详情
        /// </summary>
        /// <param name="supplierId">供应商Id</param>
        /// <returns>供应商信息对象或null</returns>
        [HttpGet]
        public async Task<Supplier> GetSupplierById(Guid? supplierId)
        {
            return await Service.GetSupplierByIdAsync(supplierId);
        }

        /// <summary>
        /// 供应商分页列表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpGet]
        public async Task<PageResult<Supplier>> GetSupplierPage([FromQuery] GetSupplierPageDto dto)
        {
            // [FromQuery] makes the DTO's properties bind from separate query-string keys instead
            // of a request body.
            return await Service.GetSupplierPageAsync(dto);
        }

        /// <summary>
        /// 供应商列表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpGet]
        public async Task<List<Supplier>> GetSuppliers([FromQuery] GetSupplierDto dto)
        {
            return await Service.GetSuppliersAsync(dto);
        }

        /// <summary>
        /// 供应商联系方式
        /// </summary>
        /// <param name="supplierId"></param>
        /// <returns></returns>
        [HttpGet]
        public async Task<List<SupplierContact>?> GetSupplierContacts(Guid? supplierId)
        {
            // The nullable return type allows the caller to receive null rather than an empty
            // list, depending on what the service returns.
            return await Service.GetSupplierContactsAsync(supplierId);
        }

        /// <summary>
        /// 新增供应商联系人
        /// </summary>
        /// <param name="dto"></param>
        /// <returns>供应商Id</returns>
        [HttpPost]
        public async Task<Guid?> AddSupplierContact(AddSupplierContactDto dto)
        {
            return await Service.AddSupplierContactAsync(dto);
        }

        /// <summary>
        /// 修改供应商联系人
        /// </summary>
        /// <param name="dto"></param>
        /// <returns>结果或异常信息</returns>
        [HttpPost]
        public async Task<string> UpdateSupplierContact(UpdateSupplierContactDto dto)
        {
            return await Service.UpdateSupplierContactAsync(dto);
        }

        /// <summary>
        /// 删除供应商联系人
        /// </summary>
        /// <param name="supplierContactId"></param>
        /// <returns>结果或异常信息</returns>
        [HttpDelete]
        public async Task<string> DelSupplierContact(Guid? supplierContactId)
        {
            return await Service.DelSupplierContactAsync(supplierContactId);
        }
    }
}
