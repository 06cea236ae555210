/*
 * Receives portal message-queue and ERP sales sync requests, hands each DataSyncModel body to
 * StoreDataService, logs unsuccessful results and returns them. [AllowAnonymous] lets calls
 * through without authentication. The [action] token makes the URLs api/DataSync/StoreDataSync and
 * api/DataSync/SaleOrderDataSync.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Valrelio.Entity.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TALVARIO.Log;
using TALVARIO.Util;
using System.Threading.Tasks;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 门户站消息队列同步
    /// </summary>
    [Route("api/[controller]/[action]")]
    [ApiController]
    [AllowAnonymous]
    public class DataSyncController : WebApiBaseController<StoreDataService>
    {
        /// <summary>
        /// 执行消息队列数据同步
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [OptSignature(OptName = "执行消息队列数据同步(支付、订单、询盘)")]
        public async Task<ResultDataModel> StoreDataSync(DataSyncModel model)
        {
            var res = await Service.DataSync(model);
            // A result counts as failed when it is null or its State is false, and it is then
            // serialized and logged.
            if (res is null || !res.State)
                ExLogger.Log(res.ToJsonString());
            // The result is returned whether or not it was logged.
            return res;
        }

        /// <summary>
        /// 执行ERP销售数据同步
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [OptSignature(OptName = "执行ERP销售数据同步")]
        public async Task<ResultDataModel> SaleOrderDataSync(DataSyncModel model)
        {
            var res = await Service.SalesOrderDataSync(model);
            // This applies the same failure rule as StoreDataSync.
            if (res is null || !res.State)
                ExLogger.Log(res.ToJsonString());
            return res;
        }
    }
}
