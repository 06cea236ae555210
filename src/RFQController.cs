/*
 * Exposes the inquiry endpoints under api/RFQ, all behind authentication, and forwards each
 * request to the inherited RFQService instance. Apart from SaveRFQ and SyncRFQData, every action
 * returns the service result unchanged. Reads use GET with a query-bound BomQuery or an ID, and
 * changes use POST with DTOs or lists bound from the JSON body. Asynchronous actions await the
 * service task before replying. The controller keeps no state and requires no call order, so any
 * checks on IDs, empty lists or record status are left to the service.
 */
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Controllers;

/// <summary>
/// 询价控制器
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class RFQController : WebApiBaseController<RFQService>
{
    /// <summary>
    /// 获取询价列表
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetList")]
    [OptSignature(OptName = "获取询价列表")]
    public PageResult<BomMaster> GetList([FromQuery] BomQuery query)
    {
        // BomQuery is bound from the query string, so paging and filter values arrive as URL
        // parameters, and the page returned is whatever the service builds.
        return Service.GetList(query);
    }

    /// <summary>
    /// 获取询价明细列表
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetDetailList")]
    [OptSignature(OptName = "获取询价明细列表")]
    public PageResult<BomDetailOutputDto> GetDetailList([FromQuery] BomQuery query)
    {
        // Takes the same BomQuery type as GetList but pages detail rows as BomDetailOutputDto
        // instead of BomMaster records.
        return Service.GetDetailList(query);
    }

    /// <summary>
    /// 查看询价明细
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetRFQDetail")]
    [OptSignature(OptName = "查看询价明细")]
    public BomUpdateInputDto GetRFQDetail([FromQuery] BomQuery query)
    {
        // Returns the BomUpdateInputDto shape, the same type that SaveRFQ accepts as its body, so
        // a loaded record can be edited and posted back.
        return Service.GetRFQDetail(query);
    }

    /// <summary>
    /// 获取跟踪记录
    /// </summary>
    /// <param name="bmid"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetFollowRecord")]
    [OptSignature(OptName = "获取跟踪记录")]
    public List<FollowRecord> GetFollowRecord(Guid? bmid)
    {
        // bmid is a simple nullable type, so it is read from the query string, and a missing value
        // reaches the service as null.
        return Service.GetFollowRecord(bmid);
    }

    /// <summary>
    /// 保存询价明细
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("SaveRFQDetail")]
    [OptSignature(OptName = "保存询价明细")]
    public async Task<string> SaveRFQDetail(List<BomDetail> list)
    {
        // The list is bound from the JSON body, and the awaited string from the service becomes
        // the response.
        return await Service.SaveRFQDetail(list);
    }

    /// <summary>
    /// 更新跟进状态
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UpdateFollowState")]
    [OptSignature(OptName = "更新跟进状态")]
    public async Task<string> UpdateFollowState(RFQFollowStateDto dto)
    {
        return await Service.UpdateFollowState(dto);
    }

    /// <summary>
    /// 标记是否有货
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("MarkStock")]
    [OptSignature(OptName = "标记是否有货")]
    public async Task<string> MarkStock(MarkStockInputDto dto)
    {
        return await Service.MarkStock(dto);
    }

    /// <summary>
    /// 更新报价单附件
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UpdateQuoteAttachment")]
    [OptSignature(OptName = "更新报价单附件")]
    public bool UpdateQuoteAttachment(UpdateQuoteAttachmentInputDto dto)
    {
        // Unlike most of its neighbours, this action is synchronous and returns the service's bool
        // directly.
        return Service.UpdateQuoteAttachment(dto);
    }

    /// <summary>
    /// 预览报价
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("PreviewQuote")]
    [OptSignature(OptName = "预览报价")]
    public TemplateMessage PreviewQuote(PreviewQuoteInputDto result)
    {
        // Runs synchronously and returns a TemplateMessage, whereas SureQuote below takes a
        // different DTO and is awaited.
        return Service.PreviewQuote(result);
    }

    /// <summary>
    /// 确认报价
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("SureQuote")]
    [OptSignature(OptName = "确认报价")]
    public async Task<string> SureQuote(SureQuoteInputDto result)
    {
        return await Service.SureQuote(result);
    }


    /// <summary>
    /// 确认报价-线下单
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("SureQuoteOffLine")]
    [OptSignature(OptName = "确认报价-线下单")]
    public async Task<Guid?> SureQuoteOffLine(SureQuoteOffLineDto dto)
    {
        // Passes back the nullable Guid from the service, so a null result is returned as is.
        return await Service.SureQuoteOffLine(dto);
    }

    /// <summary>
    /// 重新发送询价成功邮件
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("ResendRFQ")]
    [OptSignature(OptName = "重新发送询价成功邮件")]
    public async Task<string> ResendRFQ(Guid? bmid)
    {
        // Although this is a POST, bmid is a simple type and binds from the query string rather
        // than the body.
        return await Service.ResendRFQ(bmid);
    }
    
    
    /// <summary>
    /// 数据同步
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("DataSync")]
    [OptSignature(OptName = "数据同步")]
    public string DataSync(Guid?[] bdids)
    {
        // Takes an array of nullable Guids, while GenerateOrder takes a List of the same element
        // type, and both bind from a JSON array in the body.
        return Service.DataSync(bdids);
    }




    /// <summary>
    /// 生成订单
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("GenerateOrder")]
    [OptSignature(OptName = "生成订单")]
    public string GenerateOrder(List<Guid?> bdids)
    {
        return Service.GenerateOrder(bdids);
    }

    /// <summary>
    /// 手动同步询盘数据
    /// </summary>
    /// <param name="bmid"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("SyncRFQData/{bmid}")]
    [OptSignature(OptName = "手动同步询盘数据")]
    public async Task SyncRFQData(Guid bmid)
    {
        // bmid is read from the route segment and is non-nullable, so a segment that does not
        // parse as a Guid fails model binding and ApiController answers 400 before the service
        // runs. On success the response has no body.
        await Service.SyncRFQData(bmid);
    }



    /// <summary>
    /// 作废需求单
    /// </summary>
    /// <param name="bmid"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("CancelRFQOrder/{bmid}")]
    [OptSignature(OptName = "作废需求单")]
    public async Task<string> CancelRFQOrder(Guid? bmid)
    {
        // bmid is nullable here but is still bound from the route segment, because the route
        // template names it.
        return await Service.CancelRFQOrder(bmid);
    }

    /// <summary>
    /// 作废需求详情
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("CancelRFQDetail")]
    [OptSignature(OptName = "作废需求单")]
    public async Task<string> CancelRFQDetail(BomDetailIDto dto)
    {
        return await Service.CancelRFQDetail(dto);
    }

    /// <summary>
    /// 转移需求单销售
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("MoveSalerOfRFQ")]
    [OptSignature(OptName = "转移需求单销售员")]
    public async Task<string> MoveSalerOfRFQ(MoveSalerDto dto)
    {
        return await Service.MoveSalerOfRFQ(dto);
    }


    /// <summary>
    /// 保存询价
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("SaveRFQ")]
    [OptSignature(OptName = "保存询盘订单")]
    public async Task<Guid?> SaveRFQ(BomUpdateInputDto model)
    {
        // Reuses the offline save path with true as its second argument, then returns only the
        // BMID of the object it yields.
        var result = await Service.SaveRFQOffLine(model, true);
        return result.BMID;
    }
    /// <summary>
    /// 线上询盘->线下
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("Transfer")]
    [OptSignature(OptName = "线上询盘转线下")]
    public async Task<string> Transfer(BomTransferDto dto)
    {
        return await Service.Transfer(dto);
    }
}
