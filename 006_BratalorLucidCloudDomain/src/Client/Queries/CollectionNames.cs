namespace Bratalor.Lucid.Cloud.Domain.Client.Queries;

/// <summary>
/// The collections that the client queries tag with nameof(Accounts) and nameof(Clients).
/// </summary>
internal static class Accounts
{
}

internal static class Clients
{
}
