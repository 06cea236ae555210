/*
 * Integration tests of the article, article-author, product-comment and resource endpoints, run
 * over HTTP against the application hosted by the shared ApiFixture. Each test drives the API as
 * the admin front end would: it saves records, finds them again through list filters or returned
 * IDs, checks the saved state, then deletes what it made. Save endpoints are expected to return an
 * empty string on success, and records are picked out by distinct titles, names or IDs because
 * every class in the collection works on the same database.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

/// <summary>
/// Joining the "api" collection shares one ApiFixture, and so one host and database, with the other
/// classes in it; xUnit runs a collection's tests one at a time.
/// </summary>
[Collection("api")]
public class ArticleTests(ApiFixture api)
{
    [Fact]
    public async Task Articles_are_saved_with_children_copied_and_deleted()
    {
        // Seeded straight through the context; Db saves before returning, so the returned tracked
        // tag already carries its generated ID.
        var tag = api.Db(db => db.Add(new ArticleTag { TagName = "运放" }).Entity);
        Assert.Equal("", await api.Post<string>("api/ArticleAuthor/SaveArticleAuthore", new { Name = "李工" }));
        // The save returns no ID, so the author is found again by name.
        var author = (await api.Get<PageResult<ArticleAuthor>>("api/ArticleAuthor/GetArticleAuthorePageList?Name=李工")).ResultList[0].ID;
        // The content holds a link so that removing URLs can be checked later.
        var id = await api.Post<Guid>("api/Article/SaveArticle", new { Title = "运放选型指南", State = 1, AuthorID = author, TagIds = new[] { tag.ID }, Content = "见 <a href=\"https://x.com\">LM358</a> 手册" });
        Assert.Contains(await api.Get<List<ArticleTag>>("api/Article/GetArticleTagList"), t => t.ID == tag.ID);
        Assert.Equal(id, Assert.Single((await api.Get<PageResult<Article>>($"api/Article/GetArticleList?TagID={tag.ID}&State=1&Title=运放")).ResultList).ID);

        Assert.Equal("", await api.Post<string>("api/Article/SaveArticleFAQ", new { ArticleID = id, Question = "耐压?", Answer = "32V" }));
        Assert.Equal("", await api.Post<string>("api/Article/SaveProductColumn", new { ArticleID = id, ColumnName = "热门运放" }));
        var column = (await api.Get<ArticleEx>($"api/Article/GetArticle?articleID={id}")).Columns.Single();
        // Two calls: first products 11 and 12 under the column, then 12 alone without a column;
        // the count of 2 expected below means the second call adds no third row.
        Assert.Equal("", await api.Post<string>("api/Article/SetArticleProduct", new { ArticleID = id, ColumnID = column.ID, ProductIds = new[] { 11, 12 } }));
        Assert.Equal("", await api.Post<string>("api/Article/SetArticleProduct", new { ArticleID = id, ProductIds = new[] { 12 } }));
        var article = await api.Get<ArticleEx>($"api/Article/GetArticle?articleID={id}");
        Assert.Equal(("32V", 2, "运放", "李工"), (article.FAQs.Single().Answer, article.Products.Count, article.Tags.Single().TagName, article.Author.Name));

        // The copy is expected with " - 副本" appended to its title and State 0, which is how it is
        // found next.
        Assert.Equal("", await api.Post<string>($"api/Article/CopyArticle?articleID={id}", null));
        var copy = Assert.Single((await api.Get<PageResult<Article>>("api/Article/GetArticleList?Title=运放选型指南 - 副本&State=0")).ResultList);
        var copied = await api.Get<ArticleEx>($"api/Article/GetArticle?articleID={copy.ID}");
        // The copy gets its own column, and all its products point at that new column.
        Assert.NotEqual(column.ID, copied.Columns.Single().ID);
        Assert.All(copied.Products, p => Assert.Equal(copied.Columns.Single().ID, p.ColumnID));
        Assert.Equal(2, copied.Products.Count);
        Assert.Single(copied.FAQs);

        // Expected to strip the anchor tags while keeping their text, as checked below.
        Assert.Equal("", await api.Post<string>($"api/Article/RemoveArticleAllUrl?articleID={id}", null));
        // Expected to clear AuthorID to null.
        Assert.Equal("", await api.Post<string>($"api/Article/RemoveArticleAuthor/{id}", null));
        article = await api.Get<ArticleEx>($"api/Article/GetArticle?articleID={id}");
        Assert.Equal(("见 LM358 手册", null), (article.Content, article.AuthorID));

        Assert.Equal("", await api.Delete($"api/Article/DeleteArticleProduct/{article.Products[0].ID}"));
        Assert.Equal("", await api.Delete($"api/Article/DeleteArticleFAQ/{article.FAQs[0].ID}"));
        Assert.Equal("", await api.Delete($"api/Article/DeleteProductColumn/{column.ID}"));
        Assert.Equal("", await api.Delete($"api/Article/DeleteArticle/{copy.ID}"));
        // Deleting an article is expected to remove its product rows too.
        Assert.False(api.Db(db => db.Set<ArticleProduct>().Any(p => p.ArticleID == copy.ID)));
        Assert.Equal("", await api.Delete($"api/Article/DeleteArticle/{id}"));
    }

    [Fact]
    public async Task Hand_picked_articles_are_marked_from_a_sheet_and_xml_lists_published_ones()
    {
        await api.Post<Guid>("api/Article/SaveArticle", new { Title = "已发布文章", State = 1, Url = "/blog/published" });
        await api.Post<Guid>("api/Article/SaveArticle", new { Title = "草稿文章", State = 0, Url = "/blog/draft" });
        // The header is row 1, so the unmatched second title is row 3; the matched row is still
        // marked, as checked next.
        Assert.Equal("第 3 行未找到文章", await api.UploadCsv<string>("api/Article/UploadHandPickArticles", "Title\n已发布文章\n不存在\n"));
        Assert.True(Assert.Single((await api.Get<PageResult<Article>>("api/Article/GetArticleList?Title=已发布文章")).ResultList).IsHandPick);

        // The generated file is listed, fetched through its URL, checked to hold only the
        // published article, then deleted from disk.
        Assert.Equal("", await api.Post<string>("api/Article/GenerateArticleXml", null));
        var file = (await api.Post<List<ArticleXmlFile>>("api/Article/GetArticleXmlList", null))[0];
        var xml = await api.Client.GetStringAsync(file.Url);
        Assert.Contains("/blog/published", xml);
        Assert.DoesNotContain("/blog/draft", xml);
        Assert.Equal("", await api.Post<string>($"api/Article/DelArticleXml?id={file.ID}", null));
        Assert.False(File.Exists(Path.Combine(ApiFixture.Root, "src/wwwroot", file.Url.TrimStart('/'))));
    }

    [Fact]
    public async Task Article_comments_authors_and_product_comments_are_managed()
    {
        // A fresh Guid: saving a comment needs no existing article here.
        var article = Guid.NewGuid();
        Assert.Equal("", await api.Post<string>("api/Article/SaveArticleComments", new { ArticleID = article, UserName = "读者", Content = "好文" }));
        var comment = Assert.Single((await api.Get<PageResult<ArticleComments>>($"api/Article/GetArticleCommentsPageList?ArticleID={article}")).ResultList);
        Assert.Equal("好文", (await api.Get<ArticleComments>($"api/Article/GetArticleCommentsDetail?articleCommentsID={comment.ID}")).Content);
        Assert.Equal("", await api.Delete($"api/Article/DelArticleComments/{comment.ID}"));

        Assert.Equal("", await api.Post<string>("api/ArticleAuthor/SaveArticleAuthore", new { Name = "王写手" }));
        var author = Assert.Single((await api.Get<PageResult<ArticleAuthor>>("api/ArticleAuthor/GetArticleAuthorePageList?Name=王写手")).ResultList);
        // Posting to the ID route updates the author in place.
        await api.Post<string>($"api/ArticleAuthor/SaveArticleAuthore/{author.ID}", new { Name = "王写手", Intro = "电源" });
        Assert.Contains(await api.Get<List<ArticleAuthor>>("api/ArticleAuthor/GetArticleAuthoreList"), a => a.ID == author.ID);
        Assert.Equal("电源", (await api.Get<ArticleAuthor>($"api/ArticleAuthor/GetArticleAuthore?id={author.ID}")).Intro);
        Assert.Equal("", await api.Delete($"api/ArticleAuthor/DeleteArticleAuthore/{author.ID}"));

        var ids = new[] { await api.Post<Guid>("api/Comment/SaveComment", new { ProductID = 777, Content = "好用", Rating = 5 }), await api.Post<Guid>("api/Comment/SaveComment", new { ProductID = 777, Content = "一般" }) };
        Assert.Equal(2, (await api.Get<PageResult<Comment>>("api/Comment/GetList?ProductID=777")).TotalCount);
        Assert.Equal(5, (await api.Get<Comment>($"api/Comment/GetComment?commentID={ids[0]}")).Rating);
        Assert.Equal("", await api.Delete($"api/Comment/DeleteComment/{ids[0]}"));
        // The IDs go as a bare JSON array in the request body.
        Assert.Equal("", await api.Post<string>("api/Comment/BatchDeleteComment", new[] { ids[1] }));
        Assert.Equal(0, (await api.Get<PageResult<Comment>>("api/Comment/GetList?ProductID=777")).TotalCount);
    }

    /// <summary>
    /// Each row gives the action, file name and expected folder prefix; null marks a type the
    /// action rejects, such as an executable avatar or a PNG video.
    /// </summary>
    [Theory]
    [InlineData("UploadCover", "a.png", "/res/cover/")]
    [InlineData("UploadVideo", "a.mp4", "/res/video/")]
    [InlineData("UploadMemo", "slip.pdf", "/res/memo/")]
    [InlineData("UploadAvatar", "a.exe", null)]
    [InlineData("UploadVideo", "a.png", null)]
    public async Task Uploads_are_stored_in_their_folder_and_typed(string action, string fileName, string folder)
    {
        // Three bytes are enough to check that the stored file reads back unchanged.
        var result = await api.Upload<UploadResult>($"api/Resource/{action}", fileName, [1, 2, 3]);
        if (folder == null) Assert.Equal((null, "不支持的文件类型"), (result.Url, result.Message));
        else Assert.Equal([1, 2, 3], await api.Client.GetByteArrayAsync(Assert.IsType<string>(result.Url, exactMatch: false)));
        if (folder != null) Assert.StartsWith(folder, result.Url);
    }

    [Fact]
    public async Task Watermark_missing_file_and_bom_sheet()
    {
        // This action returns the URL as plain text rather than as an UploadResult.
        Assert.StartsWith("/res/watermark/", await api.Upload<string>("api/Resource/SetWaterMark", "mark.png", [9]));
        // A post with no file gets a "please choose a file" message, not a failure status.
        Assert.Equal("请选择要上传的文件", (await api.Post<UploadResult>("api/Resource/UploadProductFile", null)).Message);
        // Rows after the CSV header become BOM lines in order, with Quantity parsed as a number.
        var bom = await api.UploadCsv<List<BomDetail>>("api/Resource/UploadRFQ", "PartNo,Manufacturer,Quantity\nLM358DR,TI,100\nNE555P,TI,20\n");
        Assert.Equal([("LM358DR", "TI", 100), ("NE555P", "TI", 20)], bom.Select(b => (b.PartNo, b.Manufacturer, b.Quantity)));
    }
}
