namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class BiomarkerChangePublishedRequest : IBiomarkerRequest
{
}
