/*
 * Exercises article tags through the shared host: a created tag reads back with the same name, a
 * count orchestration reaches Completed, and an unpaged name filter returns just the matching tag.
 * Orchestration state is read by polling because the run proceeds after the create call returns.
 */
namespace Backend.Tests;

[Collection("host")]
public class InsightsArticleTagTests
{
    private readonly HostFixture host;

    public InsightsArticleTagTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesATagAndItsCountOrchestrationRunsToCompletion()
    {
        var (status, tag, _) = await host.PostAsync("/insights/ArticleTag/ArticleTagCreateRequest", new { request = new { Name = "Sleep-" + Guid.NewGuid() }, userId = "u1" });
        Assert.Equal(200, status);
        var (_, read, _) = await host.PostAsync("/insights/ArticleTag/ArticleTagGetByIdQuery", new { Id = (string)tag["Id"] });
        Assert.Equal((string)tag["Name"], (string)read["Name"]);

        // The orchestration takes an empty request; its Id is what the status query needs.
        var (_, run, _) = await host.PostAsync("/insights/ArticleTagCountOrchestration/OrchestrationCreateRequest", new { request = new { }, userId = "u1" });
        string state = null;
        // Polls at most 50 times at 100 ms intervals, about five seconds in all, stopping early on
        // Completed or Failed; a Failed run or a timeout leaves state other than Completed and
        // fails the assertion.
        for (var i = 0; i < 50 && state != "Completed" && state != "Failed"; i++)
        {
            await Task.Delay(100);
            state = (string)(await host.PostAsync("/insights/ArticleTagCountOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = (string)run["Id"] })).Body["Status"];
        }

        Assert.Equal("Completed", state);
    }

    [Fact]
    public async Task ListsOnlyTheTagOfTheGivenNameWhenUnpaged()
    {
        var name = "Sleep-" + Guid.NewGuid();
        await host.PostAsync("/insights/ArticleTag/ArticleTagCreateRequest", new { request = new { Name = name }, userId = "u1" });
        // A second tag with a different prefix must be excluded by the name filter.
        await host.PostAsync("/insights/ArticleTag/ArticleTagCreateRequest", new { request = new { Name = "Rest-" + Guid.NewGuid() }, userId = "u1" });
        // Paged set to false asks for the whole matching set, so Assert.Single checks the filter
        // and not a page size.
        var (status, tags, _) = await host.PostAsync("/insights/ArticleTag/ArticleTagGetAllQuery", new { Name = name, Paged = false });
        Assert.Equal(200, status);
        Assert.Equal(name, (string)Assert.Single(tags)["Name"]);
    }
}
