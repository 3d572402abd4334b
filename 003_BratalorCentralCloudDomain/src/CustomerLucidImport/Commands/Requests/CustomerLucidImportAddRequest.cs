namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    ///     The creation information for a <see cref="CustomerLucidImport.Commands.CustomerLucidImportCommand" />
    /// </summary>
    public class CustomerLucidImportAddRequest : ICustomerLucidImportRequest
    {
    }
}
