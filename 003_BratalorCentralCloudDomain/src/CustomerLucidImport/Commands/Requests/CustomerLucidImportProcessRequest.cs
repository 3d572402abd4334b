namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    ///     The process information for a <see cref="CustomerLucidImport.Commands.CustomerLucidImportCommand" />
    /// </summary>
    public class CustomerLucidImportProcessRequest : ICustomerLucidImportRequest
    {
    }
}
