namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class IndicationCreateRequest : IIndicationRequest
{
}
