/*
 * Logs the full text of each unhandled action exception, stack trace included, without marking it
 * handled.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using TALVARIO.Log;

namespace Valrelio.Application.Filter;

/// <summary>全局异常过滤器：把未处理的异常写入异常日志，异常照常抛出</summary>
public class ExceptionLogFilter : IExceptionFilter
{
    public void OnException(ExceptionContext context) => ExLogger.Log(context.Exception.ToString());
}
