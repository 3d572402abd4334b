/*
 * Exercises articles and the records that link to them through the shared host: products, question
 * results, withheld items and client recommendations. Each test builds its own article through
 * NewArticleAsync and gives every other entity a unique name, so single-item assertions hold on a
 * host shared by other tests. Created ids are threaded into later requests, and the test then
 * reads the link back with a GetAll query filtered by the parent id.
 */
namespace Backend.Tests;

[Collection("host")]
public class InsightsArticleTests
{
    private readonly HostFixture host;

    public InsightsArticleTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Creates an article with a unique name and returns its Id, asserting the create succeeded so
    /// later failures point at the linking step.
    /// </summary>
    private async Task<string> NewArticleAsync()
    {
        var (status, article, _) = await host.PostAsync("/insights/Article/ArticleCreateRequest", new { request = new { Name = "Sleep " + Guid.NewGuid(), Summary = "About sleep", Body = "<p>Sleep</p>" }, userId = "u1" });
        Assert.Equal(200, status);
        return (string)article["Id"];
    }

    [Fact]
    public async Task CreatesAnArticleAndLinksAProductToIt()
    {
        var article = await NewArticleAsync();
        var (_, read, _) = await host.PostAsync("/insights/Article/ArticleGetByIdQuery", new { Id = article });
        Assert.Equal("<p>Sleep</p>", (string)read["Body"]);

        var (_, distributor, _) = await host.PostAsync("/insights/Distributor/DistributorCreateRequest", new { request = new { Name = "Dist " + Guid.NewGuid() }, userId = "u1" });
        // A product is created under a distributor, which is passed in the identifier rather than
        // in the request.
        var (_, product, _) = await host.PostAsync("/insights/DistributorProduct/DistributorProductCreateRequest", new { identifier = new { DistributorId = (string)distributor["Id"] }, request = new { Name = "Vitamin D" }, userId = "u1" });
        // Product ids in this request are composed as distributor id, a dot, then product id.
        var (status, _, _) = await host.PostAsync("/insights/ArticleProduct/ArticleProductChangeArticleDistributorProductsRequest",
            new { request = new { ArticleId = article, ProductIds = new[] { $"{distributor["Id"]}.{product["Id"]}" } }, userId = "u1" });
        // A 204 has no body, so only the status is checked here.
        Assert.Equal(204, status);
        var (_, links, _) = await host.PostAsync("/insights/ArticleProduct/ArticleProductGetAllQuery", new { ArticleId = article });
        // The stored link keeps the bare product id, not the composed form sent above.
        Assert.Equal((string)product["Id"], (string)Assert.Single(links)["ProductId"]);
    }

    [Fact]
    public async Task LinksArticlesAndWithheldItemsToAQuestionResult()
    {
        var article = await NewArticleAsync();
        // Option, option group and question are created in that order because each refers to the
        // Id of the one before.
        var (_, yes, _) = await host.PostAsync("/insights/QuestionOption/QuestionOptionCreateRequest", new { request = new { Name = "Yes " + Guid.NewGuid() }, userId = "u1" });
        var (_, group, _) = await host.PostAsync("/insights/QuestionOptionGroup/QuestionOptionGroupCreateRequest", new { request = new { Name = "YesNo " + Guid.NewGuid(), QuestionOptionIds = new[] { (string)yes["Id"] } }, userId = "u1" });
        var (_, question, _) = await host.PostAsync("/insights/Question/QuestionCreateRequest", new { request = new { Name = "Do you smoke?", Type = "SingleSelect", QuestionOptionGroupId = (string)group["Id"] }, userId = "u1" });
        // A question result is the pair of question Id and chosen option Id; both link requests
        // below are keyed by it.
        var result = new { QuestionId = (string)question["Id"], Result = (string)yes["Id"] };

        await host.PostAsync("/insights/ArticleQuestionResult/ArticleQuestionResultChangeArticleIdsRequest", new { request = new { result.QuestionId, result.Result, ArticleIds = new[] { article } }, userId = "u1" });
        var (_, articles, _) = await host.PostAsync("/insights/ArticleQuestionResult/ArticleQuestionResultGetAllQuery", new { result.QuestionId });
        Assert.Equal(article, (string)Assert.Single(articles)["ArticleId"]);

        // A withheld id of "1", naming no created virtual item, is expected to be refused with
        // 422.
        Assert.Equal(422, (await host.PostAsync("/insights/Contraindication/ContraindicationChangeContraindicationItemsRequest", new { request = new { result.QuestionId, result.Result, WithheldItemIds = new[] { "1" } }, userId = "u1" })).Status);
        // The generate response is posted unchanged as the create request, so the created item
        // carries whatever the generate step filled in.
        var (_, item, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGenerateZLUNRequest", new { request = new { Name = "Coffee " + Guid.NewGuid() }, userId = "u1" });
        (_, item, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemCreateRequest", new { request = item, userId = "u1" });
        // Withheld item ids are sent with the virtualitems prefix, and the query reads them back
        // in that same form.
        await host.PostAsync("/insights/Contraindication/ContraindicationChangeContraindicationItemsRequest", new { request = new { result.QuestionId, result.Result, WithheldItemIds = new[] { $"virtualitems.{item["Id"]}" } }, userId = "u1" });
        var (_, withheld, _) = await host.PostAsync("/insights/Contraindication/ContraindicationGetAllQuery", new { result.QuestionId });
        Assert.Equal($"virtualitems.{item["Id"]}", (string)Assert.Single(withheld)["WithheldItemId"]);
    }

    [Fact]
    public async Task RecommendsAnArticleToAClient()
    {
        // The returned account id is used as the AccountId identifier of recommendations.
        var account = await InsightsWorld.NewAccountAsync(host, "free");
        var article = await NewArticleAsync();
        // Reason Type 0 with Id "q1" is what this test sends; the source carries an id and a
        // modification time.
        var (status, created, _) = await host.PostAsync("/insights/ArticleRecommendation/ArticleRecommendationCreateRequest", new
        {
            identifier = new { AccountId = account },
            request = new { ClientId = "1", ArticleId = article, Reason = new { Type = 0, Id = "q1" }, Source = new { Id = "s1", LastModifiedDate = DateTime.UtcNow } },
            userId = "u1",
        });
        // The response body is used as the failure message so a refusal shows the server's reason.
        Assert.True(status == 200, created?.ToString());
        var (_, found, _) = await host.PostAsync("/insights/ArticleRecommendation/ArticleRecommendationGetAllQuery", new { AccountId = account });
        Assert.Equal(article, (string)Assert.Single(found)["ArticleId"]);
        // The sync request identifies the account by Id and takes an empty request.
        var (sync, _, _) = await host.PostAsync("/insights/ArticleRecommendationAccountSync/ArticleRecommendationAccountSyncCreateRequest", new { identifier = new { Id = account }, request = new { }, userId = "u1" });
        Assert.Equal(200, sync);
    }

    [Fact]
    public async Task ShowsAnArticleWhoseRecommendationNamesAnUnknownQuestion()
    {
        var account = await InsightsWorld.NewAccountAsync(host, "free");
        var article = await NewArticleAsync();
        await host.PostAsync("/insights/ArticleRecommendation/ArticleRecommendationCreateRequest", new
        {
            identifier = new { AccountId = account },
            request = new { ClientId = "1", ArticleId = article, Reason = new { Type = 1, Id = "questions.nosuchquestion.results.1" }, Source = new { Id = "s1", LastModifiedDate = DateTime.UtcNow } },
            userId = "u1",
        });
        var (status, details, _) = await host.PostAsync("/insights/Article/ArticleGetByIdWithDetailsQuery", new { Id = article, AccountId = account, ClientId = "1" });
        Assert.True(status == 200, details?.ToString());
        Assert.Null((string)Assert.Single(details["Recommendations"])["ReasonName"]);
    }
}
