/*
 * Integration tests for the basic-data endpoints: dictionaries and their per-language texts,
 * exchange rates and their change records, configs and the handling charge computed from one, site
 * settings, cache keys, regions, language nodes and tags, release logs and system messages. Each
 * test saves data through the API, reads it back through list, detail and common endpoints, and
 * asserts the exact values returned, including fallbacks and computed amounts. Like the article
 * tests, they share one host and database through the "api" collection.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class BasicDataTests(ApiFixture api)
{
    /// <summary>
    /// Saves a Color dictionary whose first line has an English text and whose second has none,
    /// then reloads it with its lines through its ID.
    /// </summary>
    async Task<DictEx> SaveColorDict()
    {
        // The (string)null cast gives both anonymous objects the same property types, which the
        // implicitly typed array needs.
        var lines = new[] { new { Value = "R", Text = "红", LanguageDict = """{"en":"Red"}""", Sort = 1 }, new { Value = "G", Text = "绿", LanguageDict = (string)null, Sort = 2 } };
        Assert.Equal("", await api.Post<string>("api/Dict/SaveDict", new { DictCode = "Color", DictName = "颜色", Lines = lines }));
        var id = Assert.Single((await api.Get<PageResult<Dict>>("api/Dict/GetList?DictCode=Color")).ResultList).ID;
        return await api.Get<DictEx>($"api/Dict/GetDict?dictID={id}");
    }

    [Fact]
    public async Task Dictionaries_are_saved_with_lines_and_read_by_code_and_language()
    {
        var dict = await SaveColorDict();
        Assert.Equal(["R", "G"], dict.Lines.Select(l => l.Value));
        Assert.Equal(2, (await api.Get<List<DictLine>>("api/Dict/GetDictLineList?dictCode=Color")).Count);
        // Posting a list of codes merges their lines; the unknown code "None" adds nothing, so the
        // count stays 2.
        Assert.Equal(2, (await api.Post<List<DictLine>>("api/Dict/GetDictLineList", new[] { "Color", "None" })).Count);
        Assert.Equal(2, (await api.Get<List<DictLine>>("api/Common/GetDictLineByCode?code=Color")).Count);

        // The text comes from the line's LanguageDict entry for the language.
        Assert.Equal("Red", await api.Get<string>("api/Dict/GetDictTextByLanguage?dictValue=R&dictCode=Color&language=en"));
        // Line G has no LanguageDict, so its plain Text is returned.
        Assert.Equal("绿", await api.Get<string>("api/Dict/GetDictTextByLanguage?dictValue=G&dictCode=Color&language=en"));
        // With lines posted in the body and no language, the plain Text of the matching line comes
        // back.
        Assert.Equal("红", await api.Post<string>("api/Dict/GetDictTextByLanguage?dictValue=R&dictCode=Color", dict.Lines));
        Assert.Equal(["Red", "绿"], (await api.Get<List<DictLine>>("api/Dict/GetComboBoxDictLineListByLanguage?dictCode=Color&language=en")).Select(l => l.Text));
        // Changed only in the client copy: the posts below expect the posted lines to be used, so
        // Green appears while the stored line still has no English text.
        dict.Lines[1].LanguageDict = """{"en":"Green"}""";
        Assert.Equal(["Red", "Green"], (await api.Post<List<DictLine>>("api/Dict/GetComboBoxDictLineListByLanguage?dictCode=Color&language=en", dict.Lines)).Select(l => l.Text));
        // The value is matched in the posted lines, without a dictCode.
        Assert.Equal("Green", await api.Post<string>("api/Dict/GetDictTextByLanguage?dictValue=G&language=en", dict.Lines));

        dict.Lines.RemoveAt(0);
        // Saving the DictEx without its first line is expected to drop that line from storage.
        Assert.Equal("", await api.Post<string>("api/Dict/SaveDict", dict));
        Assert.Equal("G", Assert.Single((await api.Get<DictEx>($"api/Dict/GetDict?dictID={dict.ID}")).Lines).Value);
        Assert.Equal("", await api.Delete($"api/Dict/DeleteDict/{dict.ID}"));
        Assert.Empty(await api.Get<List<DictLine>>("api/Dict/GetDictLineList?dictCode=Color"));
    }

    [Fact]
    public async Task Exchange_rates_convert_both_ways_and_record_each_change()
    {
        var id = Guid.NewGuid();
        // Three saves, 7.2, 7.2 again, then 8; the record list expects [8, 7.2], newest first, so
        // a save that leaves the rate unchanged adds no record.
        Assert.Equal("", await api.Post<string>("api/ExchangeRate/SaveExchangeRate", new { ID = id, FromCurrency = "USD", ToCurrency = "CNY", Rate = 7.2m }));
        await api.Post<string>("api/ExchangeRate/SaveExchangeRate", new { ID = id, FromCurrency = "USD", ToCurrency = "CNY", Rate = 7.2m });
        await api.Post<string>("api/ExchangeRate/SaveExchangeRate", new { ID = id, FromCurrency = "USD", ToCurrency = "CNY", Rate = 8m });
        Assert.Equal(8m, (await api.Get<ExchangeRate>($"api/ExchangeRate/GetExchangeRate?erid={id}")).Rate);
        // The CNY filter matches the target currency and the USD filter below matches the source,
        // so Currency is expected to match either side.
        Assert.Single((await api.Get<PageResult<ExchangeRate>>("api/ExchangeRate/GetList?Currency=CNY")).ResultList);
        Assert.Equal([8m, 7.2m], (await api.Get<PageResult<ExchangeRateRecord>>("api/ExchangeRate/GetRecordPageList?Currency=USD")).ResultList.Select(r => r.Rate));

        Assert.Equal(8m, await api.Get<decimal>("api/Common/CalcExchangeRate?fromCurrency=USD&toCurrency=CNY"));
        // The reverse pair has no row and is derived as 1 / 8 = 0.125.
        Assert.Equal(0.125m, await api.Get<decimal>("api/Common/CalcExchangeRate?fromCurrency=CNY&toCurrency=USD"));
        // Same currency gives 1 with no rate row at all.
        Assert.Equal(1m, await api.Get<decimal>("api/Common/CalcExchangeRate?fromCurrency=EUR&toCurrency=EUR"));
        Assert.Equal("", await api.Delete($"api/ExchangeRate/DeleteExchangeRate/{id}"));
        // A missing pair yields 0, not an error.
        Assert.Equal(0m, await api.Get<decimal>("api/Common/CalcExchangeRate?fromCurrency=USD&toCurrency=CNY"));
    }

    [Fact]
    public async Task Configs_keep_maps_and_the_handling_charge_comes_from_one()
    {
        Assert.Equal("", await api.Post<string>("api/Config/SaveConfigMap", new { ConfigCode = "HandlingCharge", ConfigName = "手续费", Map = new Dictionary<string, string> { ["PayPal"] = "4+0.3", ["Wire"] = "1" } }));
        var config = Assert.Single((await api.Get<PageResult<Config>>("api/Config/GetList?ConfigCode=HandlingCharge")).ResultList);
        Assert.Equal("4+0.3", (await api.Get<ConfigEx>($"api/Config/GetConfigMap?configID={config.ID}")).Map["PayPal"]);
        // The expected amounts fit "4+0.3" as 4% of the amount plus 0.3 converted by the rate: 4 +
        // 0.3 × 1 = 4.30 for USD, and 4 + 0.3 × 7 = 6.10 for CNY at rate 7.
        Assert.Equal(4.30m, await api.Get<decimal>("api/Common/CalcHandlingcharge?paymentMethod=PayPal&pendingAmount=100&currency=USD&rate=1"));
        Assert.Equal(6.10m, await api.Get<decimal>("api/Common/CalcHandlingcharge?paymentMethod=PayPal&pendingAmount=100&currency=CNY&rate=7"));
        Assert.Equal(1m, await api.Get<decimal>("api/Common/CalcHandlingcharge?paymentMethod=Wire&pendingAmount=100&currency=USD&rate=1"));
        // A method missing from the map costs 0.
        Assert.Equal(0m, await api.Get<decimal>("api/Common/CalcHandlingcharge?paymentMethod=Cash&pendingAmount=100&currency=USD&rate=1"));

        // Unlike SaveConfigMap, SaveConfig returns the new ID.
        var id = await api.Post<Guid>("api/Config/SaveConfig", new { ConfigCode = "Other", ConfigName = "其它" });
        Assert.Equal("其它", (await api.Get<Config>($"api/Config/GetConfig?ConfigID={id}")).ConfigName);
        Assert.Equal("", await api.Delete($"api/Config/DeleteConfig/{id}"));
    }

    [Fact]
    public async Task Settings_round_trip_and_list_enabled_languages()
    {
        // Only English is enabled, so the language list below expects it alone.
        var setting = new SettingDto { SiteName = "Valrelio", Languages = [new() { Code = "en", Enabled = true }, new() { Code = "ja", Enabled = false }] };
        Assert.Equal("", await api.Post<string>("api/Setting/SaveSetting", setting));
        Assert.Equal("Valrelio", (await api.Get<SettingDto>("api/Setting/GetSetting")).SiteName);
        Assert.Equal("en", Assert.Single(await api.Get<List<LanguageModel>>("api/Setting/GetLanguageList")).Code);
    }

    [Fact]
    public async Task Cache_is_forced_on_demand_and_cleared_without_touching_tokens()
    {
        // Clearing first gives a known empty state; later calls still authenticate with the same
        // bearer token, so clearing the cache leaves sign-in working.
        await api.Post<string>("api/Cache/RemoveAllCache", null);
        Assert.Empty(await api.Get<List<CacheOutputDto>>("api/Cache/GetCacheList"));
        Assert.Equal("", await api.Post<string>("api/Cache/DemandCache", null));
        // DemandCache is expected to fill exactly these five keys.
        Assert.Equal(["Cache:Config", "Cache:Dict", "Cache:ExchangeRate", "Cache:Language", "Cache:Region"], (await api.Get<List<CacheOutputDto>>("api/Cache/GetCacheList")).Select(c => c.Key));

        await api.Post<int?>("api/Region/SaveRegion", new { Code = "DE", Name = "德国", Enabled = true });
        // Region DE was added after the keys were filled, so DemandCache, which leaves existing
        // keys alone, still lacks it; ForceCache rebuilds and includes it.
        await api.Post<string>("api/Cache/DemandCache", null);
        Assert.DoesNotContain("德国", (await api.Get<CacheOutputDto>("api/Cache/GetCacheByKey?key=Cache:Region")).Value);
        await api.Post<string>("api/Cache/ForceCache", null);
        Assert.Contains("德国", (await api.Get<CacheOutputDto>("api/Cache/GetCacheByKey?key=Cache:Region")).Value);

        Assert.Equal("", await api.Post<string>("api/Cache/DelCacheByKeys", new[] { "Cache:Region" }));
        // Five keys minus the deleted one leaves 4.
        Assert.Equal(4, (await api.Get<List<CacheOutputDto>>("api/Cache/GetCacheList")).Count);
        Assert.Equal("", await api.Post<string>("api/Cache/RemoveAllCache", null));
        Assert.Empty(await api.Get<List<CacheOutputDto>>("api/Cache/GetCacheList"));
    }

    [Fact]
    public async Task Regions_are_managed_and_listed_as_countries()
    {
        var id = await api.Post<int?>("api/Region/SaveRegion", new { Code = "FR", Name = "法国", Enabled = false });
        Assert.Equal("法国", Assert.Single((await api.Get<PageResult<Region>>("api/Region/GetPageList?Name=法国")).ResultList).Name);
        // The country list expects only enabled regions unless onlyEnabled=false is passed.
        Assert.DoesNotContain(await api.Get<List<Region>>("api/Common/GetCountryList"), r => r.ID == id);
        Assert.Contains(await api.Get<List<Region>>("api/Common/GetCountryList?onlyEnabled=false"), r => r.ID == id);
        // Posting to the ID route updates the region, renaming and enabling it.
        await api.Post<int?>($"api/Region/SaveRegion/{id}", new { Code = "FR", Name = "法兰西", Enabled = true });
        Assert.Equal("法兰西", (await api.Get<Region>($"api/Region/GetRegion?id={id}")).Name);
        Assert.Equal("", await api.Delete($"api/Region/DelRegion/{id}"));
        // Deleting again returns the text "记录不存在" (record does not exist) with a success status,
        // since Read would throw on a failure status.
        Assert.Equal("记录不存在", await api.Delete($"api/Region/DelRegion/{id}"));
    }

    [Fact]
    public async Task Language_nodes_hold_tags()
    {
        var node = await api.Post<Guid>("api/LangNode/SaveLangNode", new { NodeName = "购物车" });
        Assert.Equal(node, Assert.Single((await api.Get<PageResult<LangNode>>("api/LangNode/GetLangNodeList?NodeName=购物车")).ResultList).ID);
        Assert.Equal("购物车", (await api.Get<LangNode>($"api/LangNode/GetLangNode?nodeId={node}")).NodeName);
        // Both tags are sent as one JSON array: the same key in English and Chinese.
        Assert.Equal("", await api.Post<string>("api/LangNode/SaveLangTag", new[] { new { NodeID = node, TagKey = "checkout", Language = "en", Text = "Checkout" }, new { NodeID = node, TagKey = "checkout", Language = "zh", Text = "结算" } }));
        // The query parameter is named tagID but takes the node ID.
        var tags = await api.Get<List<LangTag>>($"api/LangNode/GetLangTagList?tagID={node}");
        Assert.Equal(["Checkout", "结算"], tags.Select(t => t.Text));
        Assert.Equal("", await api.Delete($"api/LangNode/DelLangTag/{tags[0].ID}"));
        Assert.Single(await api.Get<List<LangTag>>($"api/LangNode/GetLangTagList?tagID={node}"));
        Assert.Equal("", await api.Delete($"api/LangNode/DelLangNode/{node}"));
    }

    [Fact]
    public async Task Release_logs_list_the_newest_five()
    {
        // Six logs with create times one day apart, v1.1 oldest and v1.6 newest.
        for (int i = 1; i <= 6; i++) await api.Post<Guid?>("api/ReleaseLog/SaveReleaseLog", new { Version = $"v1.{i}", Content = "更新", CreateTime = new DateTime(2026, 1, i) });
        var newest = await api.Get<PageResult<ReleaseLog>>("api/ReleaseLog/GetNewReleaseLog?Version=v1.");
        // Newest five by create time, so v1.1 drops out.
        Assert.Equal(["v1.6", "v1.5", "v1.4", "v1.3", "v1.2"], newest.ResultList.Select(l => l.Version));
        var first = Assert.Single((await api.Get<PageResult<ReleaseLog>>("api/ReleaseLog/GetReleaseLogList?Version=v1.1")).ResultList);
        Assert.Equal("更新", (await api.Get<ReleaseLog>($"api/ReleaseLog/GetReleaseLog?Versionid={first.ID}")).Content);
        Assert.Equal("", await api.Delete($"api/ReleaseLog/DeleteReleaseLog/{first.ID}"));
    }

    [Fact]
    public async Task System_messages_are_deleted_with_their_greetings()
    {
        var id = await api.Post<Guid>("api/SysMessage/SaveSysMessage", new { Title = "新年问候", Content = "新年快乐" });
        // Seeded directly through the context, tying a greeting to the message.
        api.Db(db => db.Add(new GreetingMessage { ID = Guid.NewGuid(), SysMessageID = id, UserID = Guid.NewGuid() }));
        Assert.Single((await api.Get<PageResult<SysMessage>>("api/SysMessage/GetPageList?Title=新年")).ResultList);
        Assert.Equal("新年快乐", (await api.Get<SysMessage>($"api/SysMessage/GetSysMessage?id={id}")).Content);
        Assert.Equal("", await api.Delete($"api/SysMessage/DeleteSysMessage/{id}"));
        // Deleting the message is expected to remove its greetings too.
        Assert.False(api.Db(db => db.Set<GreetingMessage>().Any(g => g.SysMessageID == id)));
    }
}
