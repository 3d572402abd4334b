/*
 * Page size choices; A4 has value zero and is therefore the enum's default.
 */
#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public enum PageSizeEnum
    {
        A4,
        Letter
    }
}
