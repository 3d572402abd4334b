using Bratalor.Central.WebClient.Infrastructure.LastOrchestration;
using Stubs.Outbox;
using ZettaVision.CloudCore.Domain.LastOrchestration.Queries;

namespace Backend.Tests;

[Collection("host")]
public class CentralLastOrchestrationTests
{
    /// <summary>
    /// An invoice import of an invoice that NetSuite does not hold fails; on a host whose settings give invoice imports
    /// no warning time, it is past its warning threshold at once, so Central's last orchestrations list it and Central's
    /// monitor sends a Teams alert about that run.
    /// </summary>
    [Fact]
    public async Task TheMonitorAlertsAboutAFailedCentralRun()
    {
        var host = new HostFixture { Settings = new[] { "--Central:LastOrchestrationSettings:6:WarningThreshold=00:00:00" } };
        await host.InitializeAsync();
        var failed = await host.CentralRunAsync("InvoiceNetSuiteImportOrchestration", "OrchestrationCreateRequest", new { Input = new { InvoiceIdsToImport = new[] { "lo-missing" } } });
        Assert.Equal("Failed", (string)failed["Status"]);

        var past = await new LastOrchestrationWebClient(host.Client, new[] { "Bratalor.Central.Cloud.Domain" }).HandleAsync(new LastOrchestrationGetAllQuery { PastWarningThreshold = true });
        Assert.Contains(past, l => l.Type == "InvoiceNetSuiteImportOrchestration" && l.Id == (string)failed["Id"]);

        var monitor = await host.CentralRunAsync("LastOrchestrationMonitorOrchestration", "OrchestrationCreateWithoutInputRequest", new { });
        Assert.Equal("Completed", (string)monitor["Status"]);
        Assert.Contains(monitor["Progress"]["Notifications"], n => (string)n["LastOrchestration"]["Id"] == (string)failed["Id"] && (string)n["LastOrchestration"]["Type"] == "InvoiceNetSuiteImportOrchestration");
        Assert.Contains(host.App.Services.GetRequiredService<Outbox>().Sent, m => m.Channel == "teams" && $"{m.Content}".StartsWith($"InvoiceNetSuiteImportOrchestration {failed["Id"]} "));
        await host.DisposeAsync();
    }
}
