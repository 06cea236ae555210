/*
 * Checks the basic plumbing of the API. It covers the home endpoint, the test Excel export,
 * bearer-token authentication, the operation logs written for signed actions, and the exception
 * and client-side error logs.
 */
using System.Net;
using System.Net.Http.Headers;
using NPOI.XSSF.UserModel;
using RAZR.DB;
using TALVARIO.Log;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class FoundationTests(ApiFixture api)
{
    [Fact]
    public async Task Home_index_answers_abc() => Assert.Equal("abc", await api.Get<string>("api/Home/index"));

    [Fact]
    public async Task Test_export_is_a_workbook_with_header_and_two_rows()
    {
        // The export is a file, so it is read as raw bytes rather than as JSON.
        var bytes = await api.Client.GetByteArrayAsync("api/Test/export");
        var sheet = new XSSFWorkbook(new MemoryStream(bytes)).GetSheetAt(0);
        Assert.Equal("姓名", sheet.GetRow(0).GetCell(1).StringCellValue);
        // LastRowNum is zero-based, so 2 means a header row plus two data rows.
        Assert.Equal(2, sheet.LastRowNum);
        Assert.Equal("李四", sheet.GetRow(2).GetCell(1).StringCellValue);
    }

    [Fact]
    public async Task Authorized_routes_need_a_token_from_the_sign_in_service()
    {
        // A client made straight from the factory carries no authorization header, so the first
        // request is rejected.
        var anonymous = api.Factory.CreateClient();
        Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("api/OptLog/GetOptLogPageList")).StatusCode);
        anonymous.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "unknown");
        Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("api/OptLog/GetOptLogPageList")).StatusCode);
        // A token from ApiFixture.SignIn is accepted.
        anonymous.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiFixture.SignIn("admin"));
        Assert.Equal(HttpStatusCode.OK, (await anonymous.GetAsync("api/OptLog/GetOptLogPageList")).StatusCode);
    }

    [Fact]
    public async Task Signed_actions_write_operation_logs_that_are_paged_filtered_and_shown()
    {
        // The call is made only for the operation log entry it writes; its result is ignored.
        await api.Get<ExceptionLog>($"api/ExLog/GetExLog?id={Guid.NewGuid()}");
        // PageSize=1 keeps Assert.Single valid even when earlier runs logged the same operation.
        var page = await api.Get<PageResult<OperationLog>>("api/OptLog/GetOptLogPageList?OptName=获取异常日志详情&UserName=admin&PageSize=1");
        var log = Assert.Single(page.ResultList);
        Assert.Equal("admin", log.UserName);
        Assert.Contains("id", log.Arguments);
        Assert.Equal(log.Path, (await api.Get<OperationLog>($"api/OptLog/GetOptLog?id={log.ID}")).Path);
        Assert.Empty((await api.Get<PageResult<OperationLog>>("api/OptLog/GetOptLogPageList?UserName=nobody")).ResultList);
        var newest = await api.Get<PageResult<OperationLog>>("api/OptLog/GetOptLogPageList");
        // The first entry being no older than the last shows the default newest-first order.
        Assert.True(newest.ResultList[0].CreateTime >= newest.ResultList[^1].CreateTime);
    }

    [Fact]
    public async Task Exceptions_are_logged_and_listed_with_client_side_errors()
    {
        ExLogger.Log("记录的异常");
        // The malformed id makes the action fail with 500. The exception logged for it is then
        // found by FormatException in its Message, which names GetOptLog.
        Assert.Equal(HttpStatusCode.InternalServerError, (await api.Client.GetAsync("api/OptLog/GetOptLog?id=not-a-guid")).StatusCode);
        var page = await api.Get<PageResult<ExceptionLog>>("api/ExLog/GetExLogPageList?Message=FormatException");
        Assert.Contains("GetOptLog", Assert.Single(page.ResultList).Message);
        var logged = (await api.Get<PageResult<ExceptionLog>>("api/ExLog/GetExLogPageList?Message=记录的异常")).ResultList[0];
        Assert.Equal("记录的异常", (await api.Get<ExceptionLog>($"api/ExLog/GetExLog?id={logged.ID}")).Message);

        var id = api.Db(db => db.Add(new ClientSideErrorLog { Message = "脚本错误", Url = "/cart", CreateTime = DateTime.Now }).Entity.ID);
        Assert.Equal(id, (await api.Get<PageResult<ClientSideErrorLog>>("api/ExLog/GetClientSideErrorLogListPage?Message=脚本")).ResultList.Single().ID);
        Assert.Equal("/cart", (await api.Get<ClientSideErrorLog>($"api/ExLog/GetClientSideErrorLog?id={id}")).Url);
    }
}
