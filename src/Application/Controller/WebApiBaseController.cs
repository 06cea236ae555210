namespace Valrelio.Application.Controller;

/// <summary>Web API 控制器基类</summary>
public class WebApiBaseController : ControllerBase
{
}

/// <summary>带服务的 Web API 控制器基类，服务由属性注入</summary>
public class WebApiBaseController<TService> : WebApiBaseController
{
    public TService Service { get; set; }
}
