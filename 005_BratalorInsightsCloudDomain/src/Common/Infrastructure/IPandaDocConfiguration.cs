/*
 * Configuration contract exposing one integer: the version of a document template.
 */
#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IPandaDocConfiguration
    {
        int TemplateVersion { get; }
    }
}
