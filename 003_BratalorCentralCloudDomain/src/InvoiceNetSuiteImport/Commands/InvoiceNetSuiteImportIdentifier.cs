/*
 * Identifies one InvoiceNetSuiteImport aggregate by Id, optionally with an ETag. The aggregate
 * constructor copies Id from it.
 */
using ZettaVision.CloudCore.Domain;
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;

public class InvoiceNetSuiteImportIdentifier: AggregateIdentifier
{

    public InvoiceNetSuiteImportIdentifier()
    {
    }

    public InvoiceNetSuiteImportIdentifier(string id)
    {
        Id = id;
    }

    public InvoiceNetSuiteImportIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("InvoiceNetSuiteImports")]
    public sealed override string Id { get; set; }

}
