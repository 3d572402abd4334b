/*
 * Carries the error that the import handler applies to an import aggregate when processing throws;
 * Error is marked required by data annotation.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    using System.ComponentModel.DataAnnotations;
    using Common.Models;
    using ZettaVision.CloudCore.Domain.Requests;

    public class CustomerLucidImportErrorRequest : Registration.Commands.Requests.IRegistrationRequest
    {
        /// <summary>
        ///     Gets or sets the error
        /// </summary>
        [Required]
        public ErrorModel Error { get; set; }
    }
}
