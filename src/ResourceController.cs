/*
 * Maps upload endpoints under api/Resource, all POST and all behind authentication, and gives each
 * one its own ResourceService method. Every action except UploadRFQ binds no parameters and
 * returns the service's UploadResult, or a string, unchanged, so no action inspects the request
 * content itself. UploadRFQ alone receives a file argument and returns BomDetail rows. No state is
 * kept between calls and no call order is required.
 */
namespace Valrelio.Admin.WebAPI.Controllers;

/// <summary>
/// 上传控制器
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class ResourceController : WebApiBaseController<ResourceService>
{
    /// <summary>
    /// 上传品牌图片
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadManufacturer")]
    [OptSignature(OptName = "上传品牌图片")]
    public UploadResult UploadManufacturer()
    {
        // The action reads nothing from the request itself, so what is uploaded and how it is
        // stored rests entirely on the service call.
        return Service.UploadManufacturer();
    }

    /// <summary>
    /// 上传文章封面
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadCover")]
    [OptSignature(OptName = "上传文章封面")]
    public UploadResult UploadCover()
    {
        // Covers, videos, avatars and article files each have their own route and service method
        // instead of sharing a single upload action.
        return Service.UploadCover();
    }

    /// <summary>
    /// 上传文章封面Video
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadVideo")]
    [OptSignature(OptName = "上传文章封面Video")]
    public UploadResult UploadVideo()
    {
        // Returns the same UploadResult type as the image uploads, so callers handle a video
        // response the same way.
        return Service.UploadVideo();
    }

    /// <summary>
    /// 上传文章写手头像
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadAvatar")]
    [OptSignature(OptName = "上传文章写手头像")]
    public UploadResult UploadAvatar()
    {
        return Service.UploadAvatar();
    }

    /// <summary>
    /// 上传文章资源
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadArticleFile")]
    [OptSignature(OptName = "上传文章资源")]
    public UploadResult UploadArticleFile()
    {
        return Service.UploadArticleFile();
    }


    /// <summary>
    /// 上传广告
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadAdvert")]
    [OptSignature(OptName = "上传广告")]
    public UploadResult UploadAdvert()
    {
        return Service.UploadAdvert();
    }

    /// <summary>
    /// 上传产品图片
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadProductFile")]
    [OptSignature(OptName = "上传产品图片")]
    public UploadResult UploadProductFile()
    {
        return Service.UploadProductFile();
    }

    /// <summary>
    /// 上传个性化产品图片
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadCustomProductFile")]
    [OptSignature(OptName = "上传个性化产品图片")]
    public UploadResult UploadCustomProductFile()
    {
        // Custom product images and custom category images go to separate service methods, even
        // though both actions have the same empty signature.
        return Service.UploadCustomProductFile();
    }


    /// <summary>
    /// 上传个性化分类图片
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadCustomCategoryFile")]
    [OptSignature(OptName = "上传个性化分类图片")]
    public UploadResult UploadCustomCategoryFile()
    {
        return Service.UploadCustomCategoryFile();
    }

    /// <summary>
    /// 上传参数相关文件
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadParamFile")]
    [OptSignature(OptName = "上传参数相关文件")]
    public UploadResult UploadParamFile()
    {
        return Service.UploadParamFile();
    }


    /// <summary>
    /// 上传水单 
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadMemo")]
    [OptSignature(OptName = "上传水单")]
    public UploadResult UploadMemo()
    {
        // Like the other upload actions, this one returns the UploadResult object built by the
        // service without checking it.
        return Service.UploadMemo();
    }


    /// <summary>
    /// 上传邮件附件
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadMailAttachment")]
    [OptSignature(OptName = "上传邮件附件")]
    public UploadResult UploadMailAttachment()
    {
        return Service.UploadMailAttachment();
    }


    /// <summary>
    /// 上传评论图片
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadCommentPic")]
    [OptSignature(OptName = "上传评论图片")]
    public UploadResult UploadCommentPic()
    {
        return Service.UploadCommentPic();
    }

    /// <summary>
    /// 上传反馈回复图片
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadFeedbackPic")]
    [OptSignature(OptName = "上传反馈回复图片")]
    public UploadResult UploadFeedbackPic()
    {
        return Service.UploadFeedbackPic();
    }


    /// <summary>
    /// 设置水印
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("SetWaterMark")]
    [OptSignature(OptName = "设置水印页面")]
    public string SetWaterMark()
    {
        // Returns a string instead of an UploadResult, unlike the upload actions around it.
        return Service.SetWaterMark();
    }



    /// <summary>
    /// 上传优惠码图片
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadCouponPic")]
    [OptSignature(OptName = "上传优惠码图片")]
    public UploadResult UploadCouponPic()
    {
        return Service.UploadCouponPic();
    }

    /// <summary>
    /// 上传推荐专栏Banner图
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadModulePic")]
    [OptSignature(OptName = "上传推荐专栏Banner图")]
    public UploadResult UploadModulePic()
    {
        return Service.UploadModulePic();
    }

    /// <summary>
    /// 上传RFQ
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("UploadRFQ")]
    public List<BomDetail> UploadRFQ(IFormFile file)
    {
        // With ApiController, an IFormFile parameter is inferred as form data, so the request must
        // be multipart with a part named file. The parsed rows come back as BomDetail items, the
        // same element type that RFQController.SaveRFQDetail accepts, and this action carries no
        // OptSignature attribute.
        return Service.UploadRFQ(file);
    }
}
