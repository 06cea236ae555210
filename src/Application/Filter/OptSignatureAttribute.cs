/*
 * Writes an operation log row after each action it decorates, using the OptName given on the
 * attribute.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using TALVARIO.Util;

namespace Valrelio.Application.Filter;

/// <summary>操作签名：动作执行后写一条操作日志（用户、操作名、路径、参数、时间）</summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
public class OptSignatureAttribute : ActionFilterAttribute
{
    public string OptName { get; set; }

    public override async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        // Serialized before the action runs, so the log holds the arguments as they were received.
        var arguments = context.ActionArguments.ToJsonString();
        await next();
        // A new context is created for each log row and disposed once it is saved.
        using var db = new ValrelioDbContext();
        db.Add(new OperationLog
        {
            UserName = context.HttpContext.User.Identity?.Name,
            OptName = OptName,
            Path = context.HttpContext.Request.Path,
            Arguments = arguments,
            CreateTime = DateTime.Now
        });
        await db.SaveChangesAsync();
    }
}
