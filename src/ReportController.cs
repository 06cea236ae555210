/*
 * Serves authenticated report endpoints whose routes are built from the action name, such as
 * api/Report/Inquiry. The GET actions bind date or filter DTOs from the query string and await the
 * matching report methods on ReportService. The two POST import actions bind nothing and await the
 * service's import calls.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Application.Filter;
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Valrelio.Entity.SO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using RAZR.Controller.Response;
using RAZR.DB;
using RAZR.Util;
using System;
using System.Threading.Tasks;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 报表
    /// </summary>
    [Route("api/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class ReportController : WebApiBaseController<ReportService>
    {
        /// <summary>
        /// inquiry报表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpGet]
        public async Task<InquiryViewModel>  Inquiry([FromQuery]ReportDateDto dto) 
        {
            // The action is named Inquiry but calls InquiryReport, so the route name and the
            // service method name differ.
            return await Service.InquiryReport(dto);
        }

        /// <summary>
        /// 导入Inquiry Excel
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<string> ImportInquiry()
        {
            // No request data is bound, so nothing from the request is passed to the service here.
            return await Service.ImportInquiry();
        }

        [HttpGet]
        public async Task<OnlineOrderViewModel> OnlineOrder([FromQuery] ReportDateDto dto)
        {
            // Like Inquiry, this action binds ReportDateDto from the query and calls a service
            // method whose name adds the Report suffix.
            return await Service.OnlineOrderReport(dto);
        }

        /// <summary>
        /// 导入OnlineOrder Excel
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<string> ImportOnlineOrder()
        {
            return await Service.ImportOnlineOrder();
        }

        /// <summary>
        /// Binds a SalesAnalysisReportDto from the query, rather than the ReportDateDto that the
        /// other two reports use.
        /// </summary>
        [HttpGet]
        public async Task<SalesAnalysisData> GetSalesAnalysisReport([FromQuery] SalesAnalysisReportDto dto)
        {
            return await Service.GetSalesAnalysisReport(dto);
        }
    }
}
