/*
 * Pages promotions by a title substring, newest first, and reads, saves or deletes one promotion
 * by its int id.
 */
namespace Valrelio.Application;

/// <summary>促销活动</summary>
public class PromotionService : BaseService
{
    public PageResult<Promotion> GetPromotionList(PromotionQuery query) =>
        Db.Set<Promotion>().Where(p => string.IsNullOrEmpty(query.Title) || p.Title.Contains(query.Title)).OrderByDescending(p => p.CreateTime).ToPageResult(query);

    public Promotion GetDetail(int? pId) => Get<Promotion>(pId);

    public string SavePromotion(Promotion param) => Saved(param);

    public string DelPromotion(int? pId) => Delete<Promotion>(pId);
}
