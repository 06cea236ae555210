/*
 * Exercises the monitoring and traffic admin API. It covers trace, task, job, sync and business
 * logs, bad requests, black sessions, crawlers with their black IP list and nginx deny config, and
 * access counts per IP and per /24 segment. It also covers IP and user-agent libraries, referrer
 * completion, viewed products, chat, subscriptions and feedback replies. Rows are mostly seeded
 * with api.Db and then read through page-list and detail endpoints, using unique values such as
 * "/trace-test" or "MonitorTest" so single-result assertions see only this test's rows. Some steps
 * change state that later steps check, such as crawler types feeding the black IP list.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class MonitoringTests(ApiFixture api)
{
    [Fact]
    public async Task Trace_task_job_sync_and_business_logs_are_listed_and_shown()
    {
        // One timestamp is shared by all the seeded log rows.
        var now = DateTime.Now;
        var trace = api.Db(db => db.Add(new TraceLog { Url = "/trace-test", Message = "慢请求", CreateTime = now }).Entity.ID);
        var task = api.Db(db => db.Add(new TaskLog { TaskName = "清理缓存", Success = true, CreateTime = now }).Entity.ID);
        // The job is seeded as failed so that the Success=false filter below must match it.
        api.Db(db => db.Add(new TaskJobLog { JobName = "同步库存", StartTime = now, Success = false, Result = "超时" }));
        api.Db(db => db.Add(new DataSyncLog { DataType = "MonitorTest", Success = true, CreateTime = now }));
        var doc = Guid.NewGuid();
        api.Db(db => db.Add(new BusinessOperationLog { Module = "Order", BusinessID = doc, Content = "确认订单", CreateTime = now }));

        Assert.Equal(trace, Assert.Single((await api.Get<PageResult<TraceLog>>("api/TraceLog/GetTraceLogPageList?Url=/trace-test")).ResultList).ID);
        Assert.Equal("慢请求", (await api.Get<TraceLog>($"api/TraceLog/GetTraceLog?id={trace}")).Message);
        Assert.Equal(task, Assert.Single((await api.Get<PageResult<TaskLog>>("api/TraceLog/GetTaskLogPageList?TaskName=清理缓存")).ResultList).ID);
        Assert.True((await api.Get<TaskLog>($"api/TraceLog/GetTaskLog?id={task}")).Success);
        // The list returns a list-item DTO; the Result text is read from the detail call.
        var jobLog = Assert.Single((await api.Get<PageResult<TaskJobLogListItemDto>>("api/TraceLog/GetTaskJobLogPageList?JobName=同步库存&Success=false")).ResultList);
        Assert.Equal("超时", (await api.Get<TaskJobLogDto>($"api/TraceLog/GetTaskJobLogDetail/{jobLog.ID}")).Result);
        Assert.Single((await api.Get<PageResult<DataSyncLogDto>>("api/TraceLog/GetDataSyncLogPage?DataType=MonitorTest&Success=true")).ResultList);
        Assert.Equal("确认订单", Assert.Single((await api.Get<PageResult<BusinessOperationLog>>($"api/Log/GetBusinessOperationLog?Module=Order&BusinessID={doc}")).ResultList).Content);
    }

    [Fact]
    public async Task Bad_requests_and_black_sessions_are_managed()
    {
        // The whole entity is kept so its generated ID can be used below.
        var bad = api.Db(db => db.Add(new BadRequestInfo { Url = "/bad-request-test", IP = "1.1.1.1", CreateTime = DateTime.Now }).Entity);
        Assert.Equal(bad.ID, Assert.Single((await api.Get<PageResult<BadRequestInfo>>("api/BadRequestInfo/GetBadRequestInfoPageList?Url=/bad-request-test")).ResultList).ID);
        Assert.Equal("1.1.1.1", (await api.Get<BadRequestInfo>($"api/BadRequestInfo/GetBadRequestInfo?id={bad.ID}")).IP);

        // Without an ID in the route, SaveNewArrival creates a session.
        Assert.Equal("", await api.Post<string>("api/BlackSession/SaveNewArrival", new { SessionID = "s-1", Reason = "刷单" }));
        var session = Assert.Single((await api.Get<PageResult<BlackSession>>("api/BlackSession/GetPageList?SessionID=s-1")).ResultList);
        // With the session ID in the route, the same call updates that row and replaces its
        // reason.
        await api.Post<string>($"api/BlackSession/SaveNewArrival/{session.ID}", new { SessionID = "s-1", Reason = "恶意注册" });
        Assert.Equal("恶意注册", (await api.Get<BlackSession>($"api/BlackSession/GetBlackSession?id={session.ID}")).Reason);
        Assert.Equal("", await api.Delete($"api/BlackSession/DeleteBlackSession/{session.ID}"));
    }

    [Fact]
    public async Task Crawlers_feed_the_black_ip_list_and_nginx_config()
    {
        // The test treats CrawlerType 1 as black-listed and 2 as not: only the first IP appears in
        // the nginx config below.
        var id = await api.Post<Guid>("api/Crawler/SaveCrawler", new { IP = "10.9.9.1", Name = "bot", CrawlerType = 1 });
        var white = await api.Post<Guid>("api/Crawler/SaveCrawler", new { IP = "10.9.9.2", Name = "good", CrawlerType = 2 });
        Assert.Equal("bot", (await api.Get<Crawler>($"api/Crawler/GetCrawler?id={id}")).Name);
        // The IP filter "10.9.9." matches both crawlers as a prefix.
        Assert.Equal(2, (await api.Get<PageResult<Crawler>>("api/Crawler/GetPageList?IP=10.9.9.")).TotalCount);
        // Each black IP becomes a "deny <ip>;" line.
        Assert.Contains("deny 10.9.9.1;\n", await api.Get<string>("api/Crawler/GenerateNginxBlackIPsConfig"));
        Assert.DoesNotContain("10.9.9.2", await api.Get<string>("api/Crawler/GenerateNginxBlackIPsConfig"));

        Assert.Equal("", await api.Post<string>("api/Crawler/SetCrawlerType", new { IP = "10.9.9.2", CrawlerType = 1 }));
        Assert.Equal("", await api.Post<string>("api/Crawler/SetCrawlerType", new { IP = "10.9.9.3", CrawlerType = 1 }));
        Assert.Contains("10.9.9.2", await api.Get<List<string>>("api/Crawler/GetBlackIPList"));
        // Type 0 removes the record, so the repeat call finds nothing and returns the "record not
        // found" message.
        Assert.Equal("", await api.Post<string>("api/Crawler/SetCrawlerType", new { IP = "10.9.9.3", CrawlerType = 0 }));
        Assert.Equal("记录不存在", await api.Post<string>("api/Crawler/SetCrawlerType", new { IP = "10.9.9.3", CrawlerType = 0 }));
        Assert.DoesNotContain("10.9.9.3", await api.Get<List<string>>("api/Crawler/GetBlackIPList"));

        Assert.Equal("第 3 行的 IP 无效", await api.UploadCsv<string>("api/Crawler/BatchImportBlackIPList", "IP,Name\n10.9.9.4,spider\nnot-an-ip,x\n"));
        Assert.Contains("10.9.9.4", await api.Get<List<string>>("api/Crawler/GetBlackIPList"));

        Assert.Equal("", await api.Delete($"api/Crawler/DeleteCrawler/{id}"));
        // Batch delete takes an array of crawler IDs.
        Assert.Equal("", await api.Post<string>("api/Crawler/BatchDeleteCrawler", new[] { white }));
        Assert.DoesNotContain("10.9.9.1", await api.Get<List<string>>("api/Crawler/GetBlackIPList"));
    }

    [Fact]
    public async Task Access_records_are_counted_per_ip_and_segment_and_checks_deleted()
    {
        foreach (var ip in new[] { "172.31.5.1", "172.31.5.1", "172.31.5.2", "172.31.6.1" })
            api.Db(db => db.Add(new AccessRecord { IP = ip, Url = "/", CreateTime = DateTime.Now }));
        foreach (var ip in new[] { "172.31.5.1", "172.31.5.2", "172.31.6.1" })
            api.Db(db => db.Add(new AccessIdentify { IP = ip, CreateTime = DateTime.Now }));
        Assert.Equal(2, (await api.Get<PageResult<AccessRecordOutputDto>>("api/Crawler/GetAccessRecordPageList?IP=172.31.5.1")).TotalCount);
        // Per-IP statistics count both visits of 172.31.5.1.
        Assert.Equal(2, Assert.Single((await api.Get<PageResult<AccessStatisticsOutputDto>>("api/Crawler/GetAccessStatisticsPageList?IP=172.31.5.1")).ResultList).Count);
        Assert.Equal(3, Assert.Single((await api.Get<PageResult<IPSegmentStatistics>>("api/Crawler/GetIPSegmentStatisticsPageList?Segment=172.31.5.0/24")).ResultList).Count);
        Assert.Equal(1, Assert.Single((await api.Get<PageResult<IPSegmentStatistics>>("api/Crawler/GetIPSegmentStatisticsPageList?Segment=172.31.6.0/24")).ResultList).Count);

        Assert.Single((await api.Get<PageResult<AccessIdentifyOutputDto>>("api/Crawler/GetAccessIdentifyPageList?IP=172.31.5.1")).ResultList);
        // Identify records are deleted by IP, either singly in the route or in a batch as an array
        // of strings.
        Assert.Equal("", await api.Delete("api/Crawler/DeleteAccessIdentify/172.31.5.1"));
        Assert.Equal("", await api.Post<string>("api/Crawler/BatchDeleteAccessIdentify", new[] { "172.31.5.2", "172.31.6.1" }));
        // The check goes straight to the database, so no identify row with the 172.31. prefix may
        // remain.
        Assert.False(api.Db(db => db.Set<AccessIdentify>().Any(a => a.IP.StartsWith("172.31."))));
    }

    [Fact]
    public async Task Ip_and_user_agent_libraries_are_managed()
    {
        var lib = await api.Post<Guid>("api/Crawler/SaveIPUALib", new { IP = "8.8.4.4", UserAgent = "curl" });
        Assert.Single((await api.Get<PageResult<IPUALib>>("api/Crawler/GetIPUALibList?IP=8.8.4.4")).ResultList);
        Assert.Equal("curl", (await api.Get<IPUALib>($"api/Crawler/GetIPUALib?id={lib}")).UserAgent);
        Assert.Equal("", await api.Delete($"api/Crawler/DeleteIPUALib/{lib}"));

        Assert.Equal("", await api.Post<string>("api/Crawler/SaveUserAgent", new { Agent = "BadSpider/1.0" }));
        var agent = Assert.Single((await api.Get<PageResult<UserAgent>>("api/Crawler/GetUserAgentList?Agent=BadSpider")).ResultList);
        Assert.Equal("BadSpider/1.0", (await api.Get<UserAgent>($"api/Crawler/GetUserAgent?id={agent.ID}")).Agent);
        Assert.Equal("", await api.Delete($"api/Crawler/DeleteUserAgent/{agent.ID}"));
    }

    [Fact]
    public async Task Referrers_are_completed_with_source_and_ad_flag()
    {
        var rfq = Guid.NewGuid();
        // The Google record is tied to document rfq with type 1 and lands on a URL carrying gclid;
        // the Bing record has neither.
        api.Db(db => db.Add(new ReferrerRecord { ID = Guid.NewGuid(), Referrer = "https://www.google.com/search?q=lm358", LandingUrl = "/p/lm358?gclid=abc", DocumentID = rfq, DocumentType = 1, CreateTime = DateTime.Now }));
        api.Db(db => db.Add(new ReferrerRecord { ID = Guid.NewGuid(), Referrer = "https://www.bing.com/", LandingUrl = "/p/ne555", CreateTime = DateTime.Now }));
        // Completion fills in the Source host that the filters below use.
        Assert.Equal("", await api.Post<string>("api/ReferrerRecord/CompleReferrerRecord", null));
        Assert.Single((await api.Get<PageResult<ReferrerRecord>>("api/ReferrerRecord/GetReferrerRecordPageList?Source=www.bing.com")).ResultList);
        // Only the Google record, whose landing URL carries gclid, is listed as advertising.
        Assert.Equal("/p/lm358?gclid=abc", Assert.Single((await api.Get<PageResult<AdvertiseReferrerRecordDto>>("api/ReferrerRecord/GetAdvertiseReferrerRecordPage?Source=www.google.com")).ResultList).LandingUrl);
        Assert.Empty((await api.Get<PageResult<AdvertiseReferrerRecordDto>>("api/ReferrerRecord/GetAdvertiseReferrerRecordPage?Source=www.bing.com")).ResultList);
        Assert.Equal("www.google.com", Assert.Single(await api.Get<List<ReferrerRecordDetai>>($"api/ReferrerRecord/GetReferrerRecordDetail?id={rfq}&type=1")).Source);
        // The detail lookup needs the document type to match, so type 2 finds nothing.
        Assert.Empty(await api.Get<List<ReferrerRecordDetai>>($"api/ReferrerRecord/GetReferrerRecordDetail?id={rfq}&type=2"));
    }

    [Fact]
    public async Task Viewed_products_chat_and_subscriptions_are_read_and_cleared()
    {
        api.Db(db => db.Add(new ViewedProduct { ID = Guid.NewGuid(), ProductID = 90001, PartNo = "VIEW-TEST", CreateTime = DateTime.Now }));
        Assert.Single((await api.Get<PageResult<ViewedProduct>>("api/ViewedProduct/GetViewedProductPageList?PartNo=VIEW-TEST")).ResultList);
        // Viewed products are deleted by ProductID.
        Assert.Equal("", await api.Post<string>("api/ViewedProduct/DelViewedProduct", new int?[] { 90001 }));
        Assert.Empty((await api.Get<PageResult<ViewedProduct>>("api/ViewedProduct/GetViewedProductPageList?PartNo=VIEW-TEST")).ResultList);

        var ids = new[] { Guid.NewGuid(), Guid.NewGuid() };
        foreach (var id in ids) api.Db(db => db.Add(new ChatMessage { ID = id, VisitorID = "v1", Content = "有货吗", CreateTime = DateTime.Now }));
        // Both seeded messages are unread, so UnreadCount is 2 on page 1.
        var chat = await api.Get<ChutMessageModel>("api/ChatMessage/GetChatMessage?Index=1");
        Assert.Equal(2, chat.UnreadCount);
        Assert.Contains(chat.Messages, m => m.ID == ids[0]);
        // Marking the seeded IDs as read drops the count to 0.
        await api.Post<string>("api/ChatMessage/UpdateChatMsgState", new { Ids = ids });
        Assert.Equal(0, (await api.Get<ChutMessageModel>("api/ChatMessage/GetChatMessage?Index=1")).UnreadCount);

        var sub = api.Db(db => db.Add(new MessageSubscription { ID = Guid.NewGuid(), Email = "sub@example.com", CreateTime = DateTime.Now }).Entity.ID);
        Assert.Single((await api.Get<PageResult<MessageSubscriptionListItemDto>>("api/MessageSubscription/MessageSubscriptionListPage?Email=sub@")).ResultList);
        Assert.Equal("", await api.Delete($"api/MessageSubscription/DelMessageSubscription/{sub}"));
    }

    [Fact]
    public async Task Feedback_reply_is_previewed_and_sent_only_with_template_and_mailbox()
    {
        var id = api.Db(db => db.Add(new Feedback { ID = Guid.NewGuid(), UserName = "Tom", Email = "tom@example.com", Content = "Slow site", CreateTime = DateTime.Now }).Entity.ID);
        var reply = new { FeedbackID = id, Content = "Fixed now" };
        // Until a FeedbackReply template exists, sending is refused with a "template missing"
        // message.
        Assert.Equal("回复模板不存在", await api.Post<string>("api/Feedback/SendReply", reply));
        await api.Post<string>("api/MessageTemplate/SaveMessageTemplate", new { Code = "FeedbackReply", Subject = "Re: {Content}", Body = "Dear {UserName}, {Reply}" });
        var preview = await api.Post<TemplateMessage>("api/Feedback/PreviewReply", reply);
        // "Re: {Content}" becomes "Re: Slow site" from the feedback text, and "Dear {UserName},
        // {Reply}" becomes "Dear Tom, Fixed now" from its author and the reply. The message is
        // addressed to the feedback's email.
        Assert.Equal(("tom@example.com", "Re: Slow site", "Dear Tom, Fixed now"), (preview.To, preview.Subject, preview.Body));
        // With a template but no enabled mailbox, sending fails and Replied stays false.
        Assert.Equal("没有可用的发信邮箱", await api.Post<string>("api/Feedback/SendReply", reply));
        Assert.False((await api.Get<Feedback>($"api/Feedback/GetFeedBack?id={id}")).Replied);

        var box = api.Db(db => db.Add(new Mailbox { ID = Guid.NewGuid(), Host = "127.0.0.1", Port = 2525, Address = "service@example.com", Enabled = true }).Entity.ID);
        // Once an enabled mailbox exists, the reply is sent and the feedback is marked Replied.
        Assert.Equal("", await api.Post<string>("api/Feedback/SendReply", reply));
        Assert.Equal(id, Assert.Single((await api.Get<PageResult<Feedback>>("api/Feedback/GetBKPageList?Replied=true")).ResultList, f => f.ID == id).ID);
        // The mailbox is removed so that no enabled mailbox is left once the test ends.
        api.Db(db => db.Remove(db.Find<Mailbox>(box)));
        Assert.Equal("", await api.Delete($"api/Feedback/DeleteFeedBack/{id}"));
    }
}
