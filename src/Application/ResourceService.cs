/*
 * Saves uploaded files under /res/{folder}/{day}/ with a new GUID name and the original extension.
 * It also reads uploaded BOM sheets without storing them. Each named upload method calls Upload
 * with a folder and either the image list, the video list or no list at all. SetWaterMark reduces
 * Upload's result to a single string.
 */
using RAZR.Util;

namespace Valrelio.Application;

/// <summary>上传：文件存到 /res/目录/日期/新 GUID 扩展名，图片和视频上传只收对应类型</summary>
public class ResourceService : BaseService
{
    /// <summary>
    /// Extensions are stored lowercase with the leading dot, matching what Path.GetExtension gives
    /// after ToLowerInvariant.
    /// </summary>
    static readonly string[] Images = [".jpg", ".jpeg", ".png", ".gif", ".webp", ".bmp", ".svg"], Videos = [".mp4", ".webm", ".mov"];

    /// <summary>保存上传的第一个文件；allowed 为空时不限类型</summary>
    public UploadResult Upload(string folder, string[] allowed = null)
    {
        // A request without form content gives null here, so UploadedFile is read only for form
        // posts.
        var file = HttpContextAccessor.HttpContext.Request.HasFormContentType ? UploadedFile : null;
        if (file == null) return new UploadResult { Message = "请选择要上传的文件" };
        // Lowercasing lets PHOTO.JPG pass as .jpg. A file name with no extension gives "", which
        // fails any list that is given.
        var ext = Path.GetExtension(file.FileName).ToLowerInvariant();
        if (allowed != null && !allowed.Contains(ext)) return new UploadResult { FileName = file.FileName, Message = "不支持的文件类型" };
        // The name on disk is a new GUID, and the client's name only goes back in the result. For
        // example, folder cover with a .png file saves to /res/cover/{yyyyMMdd}/{guid}.png.
        var url = $"/res/{folder}/{DateTime.Now:yyyyMMdd}/{Guid.NewGuid()}{ext}";
        // CommonUtils.GetMapPath turns the URL into a disk path. The using block closes the file
        // before the result is returned.
        using (var stream = File.Create(CommonUtils.GetMapPath(url))) file.CopyTo(stream);
        return new UploadResult { Url = url, FileName = file.FileName };
    }

    public UploadResult UploadManufacturer() => Upload("manufacturer", Images);
    public UploadResult UploadCover() => Upload("cover", Images);
    public UploadResult UploadVideo() => Upload("video", Videos);
    public UploadResult UploadAvatar() => Upload("avatar", Images);
    public UploadResult UploadArticleFile() => Upload("article");
    public UploadResult UploadAdvert() => Upload("advert");
    public UploadResult UploadProductFile() => Upload("product", Images);
    public UploadResult UploadCustomProductFile() => Upload("customproduct", Images);
    public UploadResult UploadCustomCategoryFile() => Upload("customcategory", Images);
    public UploadResult UploadParamFile() => Upload("param");
    public UploadResult UploadMemo() => Upload("memo");
    public UploadResult UploadMailAttachment() => Upload("mail");
    public UploadResult UploadCommentPic() => Upload("comment", Images);
    public UploadResult UploadFeedbackPic() => Upload("feedback", Images);
    public UploadResult UploadCouponPic() => Upload("coupon", Images);
    public UploadResult UploadModulePic() => Upload("module", Images);

    /// <summary>保存水印图片，返回其 URL，失败时返回原因</summary>
    public string SetWaterMark()
    {
        var result = Upload("watermark", Images);
        // On success Url is set and returned. For a missing or rejected file, Url stays null and
        // the message is returned instead.
        return result.Url ?? result.Message;
    }

    /// <summary>读取上传的 BOM 表（列 PartNo、Manufacturer、Quantity、TargetPrice、Remark），不保存</summary>
    public List<BomDetail> UploadRFQ(IFormFile file) => ReadSheet<BomDetail>(file);
}
