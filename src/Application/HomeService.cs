namespace Valrelio.Application;

/// <summary>首页服务（HomeController 注入，暂无成员被调用）</summary>
public class HomeService : BaseService
{
}
