/*
 * Starts the backend in the test process once per test collection and gives tests a client bound
 * to the address it really listens on. InitializeAsync builds the host through BackendHost.Build
 * with a port-zero loopback URL followed by any Settings, starts it, and only then reads the bound
 * address back to create Client. DisposeAsync releases these in reverse order. PostAsync is the
 * one call path the tests use: it sends a JSON body and returns the status, the parsed JSON body
 * when there is one, and the raw response.
 */
using System.Net.Http.Json;
using Backend.Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>
/// The host started in process on a free loopback port, as the README's start command starts it.
/// </summary>
public sealed class HostFixture : IAsyncLifetime
{
    /// <summary>
    /// Null until InitializeAsync has run.
    /// </summary>
    public WebApplication App { get; private set; }

    public HttpClient Client { get; private set; }

    /// <summary>Settings given on the command line, over Backend/appsettings.json.</summary>
    public string[] Settings { get; init; } = Array.Empty<string>();

    public async Task InitializeAsync()
    {
        // Port 0 makes the operating system choose a free port, so parallel or repeated runs do
        // not collide; Settings are appended after the URL arguments.
        App = BackendHost.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(Settings).ToArray());
        await App.StartAsync();
        // The real port is known only once the server has started, so the address is read from the
        // server's address feature and not from configuration.
        var address = App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        Client = new HttpClient { BaseAddress = new Uri(address) };
    }

    public async Task DisposeAsync()
    {
        Client.Dispose();
        await App.StopAsync();
        await App.DisposeAsync();
    }

    /// <summary>
    /// Body is null when the response is empty or not application/json, so a 204 yields a null Body
    /// and callers must not index it.
    /// </summary>
    public async Task<(int Status, JToken Body, HttpResponseMessage Response)> PostAsync(string route, object body)
    {
        var response = await Client.PostAsync(route, new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json"));
        var text = await response.Content.ReadAsStringAsync();
        return ((int)response.StatusCode, string.IsNullOrEmpty(text) || response.Content.Headers.ContentType?.MediaType != "application/json" ? null : JToken.Parse(text), response);
    }
}

/// <summary>
/// Every class in the "host" collection shares one HostFixture, so data from other tests stays in
/// the same host and tests use unique names.
/// </summary>
[CollectionDefinition("host")]
public class HostCollection : ICollectionFixture<HostFixture>
{
}
