/*
 * Reads an XLIFF stream into a file model, or reads only its target language.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IXliffReader
{
    XliffFileModel ReadAsXliffFileModel(Stream stream);

    string ReadTargetLanguage(Stream stream);
}
