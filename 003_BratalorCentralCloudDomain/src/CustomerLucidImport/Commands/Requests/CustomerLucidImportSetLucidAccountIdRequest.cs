namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    /// Although the property is marked Required, ProcessAsync sets it even when the customer has no
    /// linked account.
    /// </summary>
    public class CustomerLucidImportSetLucidAccountIdRequest : Registration.Commands.Requests.IRegistrationRequest
    {
        /// <summary>
        ///     Gets or sets the lucid account id
        /// </summary>
        [Required]
        public string LucidAccountId { get; set; }
    }
}
