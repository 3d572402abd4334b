/*
 * Serializes an XLIFF file model into a byte array.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IXliffWriter
{
    byte[] WriteAsBytesArray(XliffFileModel xliffFile);
}
