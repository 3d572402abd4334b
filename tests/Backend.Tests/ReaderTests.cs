/*
 * Tests that post to the host's Insights and Lucid routes and check what readers return: an
 * earlier version of a notification template and of an article, the Published filter on article
 * lists, recommendations built from questionnaire answers, and a tag filter on article lists. The
 * private helpers wrap each Insights post so that a non-200 status fails the test with the route,
 * status and body in the message. Article commands go out as an identifier, a request and the
 * fixed userId "u1". Names and ids carry a new Guid, so data left by other tests on the shared
 * host does not match.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Readers of Lucid and Insights: earlier versions, the calculated Published of articles, list filters on list fields.</summary>
[Collection("host")]
public class ReaderTests
{
    private readonly HostFixture host;

    public ReaderTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Prepends "/insights/" to the route and returns only the body token; the third tuple item is
    /// discarded.
    /// </summary>
    private async Task<JToken> InsightsAsync(string route, object body)
    {
        var (status, result, _) = await host.PostAsync("/insights/" + route, body);
        Assert.True(status == 200, $"{route}: {status} {result}");
        return result;
    }

    private Task<JToken> ArticleAsync(string route, object identifier, object request) =>
        InsightsAsync("Article/" + route, new { identifier, request, userId = "u1" });

    /// <summary>
    /// The first version's body is "&lt;p&gt;v1&lt;/p&gt;", which the version test reads back. With
    /// no tags passed, an empty array is sent.
    /// </summary>
    private async Task<string> NewArticleAsync(params string[] tags) =>
        (string)(await ArticleAsync("ArticleCreateRequest", new { }, new { Name = "Reader " + Guid.NewGuid(), Summary = "About", Body = "<p>v1</p>", Tags = tags }))["Id"];

    [Fact]
    public async Task AnEarlierNotificationTemplateVersionReadsBackAndIsSent()
    {
        // The "N" format gives 32 hex digits with no hyphens, so each run uses a fresh template
        // id.
        var id = $"reader{Guid.NewGuid():N}";
        var added = await host.CommandAsync("NotificationTemplate/NotificationTemplateAddRequest", new { Id = id }, new { Subject = "Hi {{name}}", Body = "Hello" });
        // The change must carry the ETag from the add response. It creates version 2 with a
        // different subject.
        await host.CommandAsync("NotificationTemplate/NotificationTemplateChangeRequest", new { Id = id, ETag = (string)added["ETag"] }, new { Subject = "Hey {{name}}", Body = "Hello", Archived = false });

        // Version 1 still returns the first subject, although version 2 is now current.
        var first = await host.LucidAsync("NotificationTemplate/NotificationTemplateGetByIdAndVersionQuery", new { Id = id, Version = 1 });
        Assert.Equal("Hi {{name}}", (string)first["Subject"]);
        // The send is pinned to version 1, with email and push turned off. The created
        // notification records that version.
        var sent = await host.CommandAsync("UserNotification/UserNotificationCreateRequest", new { UserId = "reader" },
            new { NotificationTemplateId = id, NotificationTemplateVersion = 1, SendEmail = false, SendPush = false });
        Assert.Equal(1, (int)sent["NotificationTemplate"]["Version"]);
    }

    [Fact]
    public async Task AnEarlierArticleVersionReadsBack()
    {
        var id = await NewArticleAsync();
        var read = await InsightsAsync("Article/ArticleGetByIdQuery", new { Id = id });
        // The ETag from the read is required for the change, and the name is kept as read. Only
        // the body becomes "<p>v2</p>".
        await ArticleAsync("ArticleChangeRequest", new { Id = id, ETag = (string)read["ETag"] }, new { Name = (string)read["Name"], Summary = "About", Body = "<p>v2</p>" });

        var first = await InsightsAsync("Article/ArticleGetByIdAndVersionQuery", new { Id = id, Version = 1 });
        Assert.Equal("<p>v1</p>", (string)first["Body"]);
    }

    [Fact]
    public async Task AClientAnswerLinkedToAPublishedArticleIsRecommended()
    {
        var account = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        // Both articles are created, but only the first one is published below.
        var (published, unpublished) = (await NewArticleAsync(), await NewArticleAsync());
        var read = await InsightsAsync("Article/ArticleGetByIdQuery", new { Id = published });
        await ArticleAsync("ArticlePublishRequest", new { Id = published, ETag = (string)read["ETag"] }, new { });
        // Ids limits the list to these two articles. Published = false must then leave only the
        // unpublished one.
        var found = await InsightsAsync("Article/ArticleGetAllQuery", new { Published = false, Ids = new[] { published, unpublished } });
        Assert.Equal(unpublished, (string)Assert.Single(found)["Id"]);

        // The option, group, question and questionnaire are created in this order because each one
        // refers to the id of the one before it.
        var option = await InsightsAsync("QuestionOption/QuestionOptionCreateRequest", new { request = new { Name = "Yes " + Guid.NewGuid() }, userId = "u1" });
        var group = await InsightsAsync("QuestionOptionGroup/QuestionOptionGroupCreateRequest", new { request = new { Name = "YesNo " + Guid.NewGuid(), QuestionOptionIds = new[] { (string)option["Id"] } }, userId = "u1" });
        var question = await InsightsAsync("Question/QuestionCreateRequest", new { request = new { Name = "Do you sleep badly?", Type = "SingleSelect", QuestionOptionGroupId = (string)group["Id"] }, userId = "u1" });
        var questionnaire = await InsightsAsync("Questionnaire/QuestionnaireCreateRequest", new { request = new { Name = "Sleep", Sections = new[] { new { Name = "Nights", Questions = new[] { new { Id = (string)question["Id"], Required = true } } } } }, userId = "u1" });
        // This post goes through PostAsync directly, so its status is not asserted. It links the
        // option answer to both articles.
        await host.PostAsync("/insights/ArticleQuestionResult/ArticleQuestionResultChangeArticleIdsRequest", new { request = new { QuestionId = (string)question["Id"], Result = (string)option["Id"], ArticleIds = new[] { published, unpublished } }, userId = "u1" });
        await InsightsAsync("QuestionnaireResult/QuestionnaireResultAddRequest", new
        {
            identifier = new { AccountId = account, ClientId = "1", Id = (string)questionnaire["Id"] },
            request = new { QuestionnaireVersion = 1, QuestionResults = new[] { new { Id = (string)question["Id"], Result = (string)option["Id"] } } }, userId = "u1",
        });

        // The single recommendation must be the published article, so a linked but unpublished
        // article is left out.
        var run = await InsightsWorld.RunAsync(host, "ArticleRecommendationOrchestration", new { Input = new { Full = true } });
        Assert.True((string)run["Status"] == "Completed", run.ToString());
        var recommended = await InsightsAsync("ArticleRecommendation/ArticleRecommendationGetAllQuery", new { AccountId = account });
        Assert.Equal(published, (string)Assert.Single(recommended)["ArticleId"]);
    }

    [Fact]
    public async Task AnArticleIsFoundByOneOfItsTags()
    {
        var tags = new List<string>();
        foreach (var name in new[] { "Night", "Day" })
            tags.Add((string)(await InsightsAsync("ArticleTag/ArticleTagCreateRequest", new { request = new { Name = name + Guid.NewGuid() }, userId = "u1" }))["Id"]);
        var id = await NewArticleAsync(tags.ToArray());

        // Filtering by only the first of the article's two tags still finds it.
        var found = await InsightsAsync("Article/ArticleGetAllQuery", new { Tags = new[] { tags[0] }, Ids = new[] { id } });
        Assert.Equal(id, (string)Assert.Single(found)["Id"]);
    }
}
