/*
 * Serializes an XliffFileModel back into XLIFF file content as a byte array.
 */
#nullable enable

using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IXliffWriter
    {
        byte[] WriteAsBytesArray(XliffFileModel xliffFile);
    }
}
