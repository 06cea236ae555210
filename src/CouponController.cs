/*
 * Manages coupons under api/Coupon for signed-in callers. It saves, deletes, pages and details
 * coupons, assigns them to users through coupon links, and checks a coupon code against an order.
 * Every action forwards to CouponService, and GetCouponDetail is the only one that awaits an
 * asynchronous call.
 */
using Valrelio.Application.Controller;
using Valrelio.Entity;
using Valrelio.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Application;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CouponController : WebApiBaseController<CouponService>
    {
        /// <summary>
        /// 保存优惠券
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveCoupon")]
        [OptSignature(OptName = "保存优惠券")]
        public Guid? SaveCoupon(Coupon model)
        {
            return Service.SaveCoupon(model);
        }

        /// <summary>
        /// 删除优惠券
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteCoupon/{id}")]
        [OptSignature(OptName = "删除优惠券")]
        public string DeleteCoupon(Guid? id)
        {
            return Service.DeleteCoupon(id);
        }

        
        /// <summary>
        /// 优惠券列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [ HttpGet]
        [Route("CouponList")]
        [OptSignature(OptName = "获取优惠券分页列表")]
        public PageResult<Coupon> CouponList([FromQuery] CouponQuery query)
        {
            return Service.CouponList(query);
        }

        /// <summary>
        /// 优惠券详情
        /// </summary>
        /// <param name="CouponID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCouponDetail")]
        [OptSignature(OptName = "获取优惠券详情")]
        public async Task<CouponEx> GetCouponDetail(Guid? CouponID)
        {
            // CouponID binds from the query string by name without regard to case, so couponId
            // works as a key too.
            return await Service.GetCouponDetail(CouponID);
        }

        /// <summary>
        /// 保存派发用户
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveCouponLink")]
        [OptSignature(OptName = "保存派发用户")]
        public string SaveCouponLink(CouponLink dto)
        {
            return Service.SaveCouponLink(dto);
        }

        /// <summary>
        /// 删除优惠券派发
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteCouponLink/{id}")]
        [OptSignature(OptName = "删除派发用户")]
        public string DeleteCouponLink(int? id)
        {
            // Coupon links use an int? key, unlike the Guid? keys of coupons. The route segment is
            // therefore converted to an integer, not a GUID.
            return Service.DeleteCouponLink(id);
        }


        /// <summary>
        /// All six inputs come from the query string, and this action has no OptSignature. Because
        /// time is a non-nullable DateTime, a request that omits it leaves time at
        /// default(DateTime) rather than null. The nullable return type lets the service's null
        /// result go back to the caller as is.
        /// </summary>
        [HttpGet]
        [Route("CheckAndGetCoupon")]
        public CouponOutputDto? CheckAndGetCoupon(string couponCode, decimal? goodsAmount, DateTime time, Guid? userId,string currency,decimal? rate)
        {
            return Service.CheckAndGetCoupon(couponCode, goodsAmount, time, userId, currency, rate);
        }
    }
}
