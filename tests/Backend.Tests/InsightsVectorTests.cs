/*
 * Exercises links between items through the running host. VirtualItemAsync makes a throwaway item
 * by first generating a ZLUN and then creating the item with it. LinkAsync posts the new set of
 * linked item ids for one item, and the tests read the links back by item. Each item name gets a
 * fresh Guid so repeated runs and other tests sharing the host collection do not collide.
 */
namespace Backend.Tests;

/// <summary>Insights vectors (links between items) through the host.</summary>
[Collection("host")]
public class InsightsVectorTests
{
    private readonly HostFixture host;

    public InsightsVectorTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>A new virtual item (its ZLUN generated first, as the client does); its vector item id.</summary>
    internal static async Task<string> VirtualItemAsync(HostFixture host, string name)
    {
        // The create call needs the ZLUN that the generate call returns, so the draft's ZLUN is
        // passed on; the status of the generate call is ignored.
        var (_, draft, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGenerateZLUNRequest", new { identifier = new { }, request = new { Name = name }, userId = "u1" });
        var (status, item, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemCreateRequest", new { identifier = new { }, request = new { Name = name, ZLUN = (string)draft["ZLUN"] }, userId = "u1" });
        Assert.True(status == 200, item.ToString());
        // The returned Id is prefixed with its collection, so an Id of 42 becomes virtualitems.42,
        // the form that link requests and vector queries take.
        return "virtualitems." + (string)item["Id"];
    }

    /// <summary>
    /// Replaces the linked ids of itemId with itemIds and leaves the status for the caller to
    /// check; 204 means success.
    /// </summary>
    private Task<(int Status, Newtonsoft.Json.Linq.JToken Body, HttpResponseMessage Response)> LinkAsync(string itemId, params string[] itemIds) =>
        host.PostAsync("/insights/Vector/VectorChangeVectorItemsRequest", new { identifier = new { }, request = new { ItemId = itemId, ItemIds = itemIds }, userId = "u1" });

    [Fact]
    public async Task LinksItemsAndKeepsTheLinksOfOtherItems()
    {
        var kale = await VirtualItemAsync(host, "Kale " + Guid.NewGuid());
        var spinach = await VirtualItemAsync(host, "Spinach " + Guid.NewGuid());
        var chard = await VirtualItemAsync(host, "Chard " + Guid.NewGuid());
        Assert.Equal(204, (await LinkAsync(kale, spinach)).Status);
        Assert.Equal(204, (await LinkAsync(chard, spinach)).Status);

        // Kale and chard were each linked to spinach, and spinach lists both, so linking chard
        // kept kale's link. Both sides are sorted because the returned order is not fixed.
        var (_, items, _) = await host.PostAsync("/insights/Vector/VectorGetItemsQuery", new { ItemId = spinach });
        Assert.Equal(new[] { chard, kale }.OrderBy(i => i), items.Select(i => (string)i["Id"]).OrderBy(i => i));
        // The item query takes the bare id, so the collection prefix is split off.
        var (_, item, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetByIdQuery", new { Id = spinach.Split('.')[1] });
        Assert.True((bool)item["IsVectored"]);
    }

    [Theory]
    [InlineData(true, 422)]
    [InlineData(false, 404)]
    public async Task RefusesALinkToItselfOrToAnUnknownItem(bool self, int expected)
    {
        var kale = await VirtualItemAsync(host, "Kale " + Guid.NewGuid());
        // Linking an item to itself gives 422, and linking to an id absent from the store gives
        // 404.
        Assert.Equal(expected, (await LinkAsync(kale, self ? kale : "virtualitems.999999")).Status);
    }
}
