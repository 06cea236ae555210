/*
 * Serves category administration for authenticated callers under api/Category/{action}, so each
 * method name is also its path segment. It covers main and child category lists, popular products,
 * related categories, FAQs, category definitions, articles linked to main categories, and the
 * overview, file upload and video URL of a main category. Each action forwards its arguments to
 * CategoryService unchanged, awaiting the async ones and calling the rest directly. DTO and
 * view-model parameters are read from the JSON body, and simple ones from the query string or
 * route.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using TALVARIO.DB;
using TALVARIO.Util;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class CategoryController : WebApiBaseController<CategoryService>
    {
        /// <summary>
        /// categoryName is read from the query string, as in GET
        /// api/Category/GetMainCategorys?categoryName=shoes, and is null when omitted.
        /// </summary>
        [HttpGet]
        public List<PCategoryOutputDto> GetMainCategorys(string categoryName)
        {
            return Service.GetMainCategorys(categoryName);
        }

        /// <summary>
        /// categoryID is a non-nullable int, so omitting it from the query string binds 0 rather
        /// than null.
        /// </summary>
        [HttpGet]
        public List<CategoryOutputDto> GetChildCategorys(int categoryID)
        {
            return Service.GetChildCategorys(categoryID);
        }
        [HttpPost]
        public async Task<string> AddOrUpdatePopularProduct(AddOrUpdatePopularProductDto dto)
        {
            return await Service.AddOrUpdatePopularProduct(dto);
        }
        [HttpPost]
        public async Task<string> ImportPopularProduct()
        {
            return await Service.ImportPopularProduct();
        }
        /// <summary>
        /// ids is an array of nullable ints, so individual entries can be null when handed to the
        /// service.
        /// </summary>
        [HttpPost]
        public async Task<string> DelPopularProduct(int?[] ids)
        {
            return await Service.DelPopularProduct(ids);
        }

        [HttpGet]
        public async Task<PageResult<PopularProductViewModel>> GetPopularProductByPage([FromQuery] QueryPopularProductDto dto)
        {
            return await Service.GetPopularProductByPage(dto);
        }
        [HttpGet]
        public async Task<PopularProductViewModel> GetPopularProduct(int id)
        {
            return await Service.GetPopularProduct(id);
        }

        [HttpPost]
        public async Task<string> AddOrUpdateCategoryRelated(AddOrUpdateCategoryRelatedDto dto)
        {
            return await Service.AddOrUpdateCategoryRelated(dto);

        }
        [HttpPost]
        public async Task<string> DelCategoryRelated(int?[] ids)
        {
            return await Service.DelCategoryRelated(ids);
        }
        /// <summary>
        /// categoryID may be absent from the query string, in which case null reaches the service.
        /// </summary>
        [HttpGet]
        public async Task<CategoryRelatedViewModel> GetCategoryRelated(int? categoryID)
        {
            return await Service.GetCategoryRelated(categoryID);
        }

        [HttpPost]
        public async Task<string> AddOrUpdateCategoryFAQ(AddOrUpdateCategoryFAQDto dto)
        {
            return await Service.AddOrUpdateCategoryFAQ(dto);
        }
        [HttpPost]
        public async Task<string> DelCategoryFAQ(int?[] ids)
        {
            return await Service.DelCategoryFAQ(ids);
        }
        [HttpGet]
        public async Task<FAQViewModel> GetCategoryFAQ(int? categoryID)
        {
            return await Service.GetCategoryFAQ(categoryID);
        }

        [HttpPost]
        public async Task<string> AddOrUpdateCategoryDefine(AddOrUpdateCategoryDefineDto dto)
        {
            return await Service.AddOrUpdateCategoryDefine(dto);
        }

        [HttpGet]
        public async Task<CategoryDefineViewModel> GetCategoryDefine(int categoryID)
        {
            return await Service.GetCategoryDefine(categoryID);
        }


        /// <summary>
        /// This action has no template of its own, so its path is
        /// api/Category/GetCategoryArticleList and id is taken from the query string.
        /// </summary>
        [HttpGet, OptSignature(OptName = "获取一级分类关联文章列表")]
        public List<ArticleEx> GetCategoryArticleList(int id)
        {
            return Service.GetCategoryArticleList(id);
        }


        [HttpPost, OptSignature(OptName = "保存一级分类关联文章")]
        public string SaveCategoryArticle(CategoryArticleDto dto)
        {
            return Service.SaveCategoryArticle(dto);
        }

        [HttpPost, OptSignature(OptName = "保存一级分类概览")]
        public async Task<string> SaveMainCategoryOverView(SaveCategoryOverViewViewModel viewModel)
        {
            return await Service.SaveMainCategoryOverView(viewModel);
        }

        /// <summary>
        /// The template appends a segment to the action path, as in
        /// api/Category/GetMainCategoryOverView/12. The int constraint keeps non-numeric segments
        /// from matching this route.
        /// </summary>
        [HttpGet("{categoryId:int}"), OptSignature(OptName = "获取一级分类概述")]
        public async Task<MainCategoryOverViewDto> GetMainCategoryOverView([Required] int categoryId)
        {
            return await Service.GetMainCategoryOverView(categoryId);
        }

        /// <summary>
        /// The method binds no parameters, so no uploaded file comes in through its arguments. The
        /// service's UploadResult is returned as the response body.
        /// </summary>
        [HttpPost, OptSignature(OptName = "上传一级分类概览资源")]
        public UploadResult UploadCategoryFile()
        {
            return Service.UploadCategoryFile();
        }

        [HttpPost, OptSignature(OptName = "保存一级分类视频链接")]
        public async Task<string> SaveMainCategoryVideoUrl(SaveCategoryVideoUrlViewModel viewModel)
        {
            return await Service.SaveMainCategoryVideoUrl(viewModel);
        }

        [HttpGet("{categoryId:int}"), OptSignature(OptName = "获取一级分类视频链接")]
        public async Task<MainCategoryVideoDto> GetMainCategoryVideoUrl([Required] int categoryId)
        {
            return await Service.GetMainCategoryVideoUrl(categoryId);
        }

    }
}
