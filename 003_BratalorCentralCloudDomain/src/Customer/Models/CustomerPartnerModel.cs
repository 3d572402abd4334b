using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    /// <summary>
    /// Here we set the sensitive information that we don't want to share with other customers.
    /// </summary>
    public class CustomerPartnerModel
    {
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// The chosen method tells which of Ach or PayPal holds the details to use; the other may
        /// be null.
        /// </summary>
        public CustomerPartnerPaymentMethodEnum? PaymentMethod { get; set; }
        public CustomerPartnerAchModel Ach { get; set; }
        public CustomerPartnerPayPalModel PayPal { get; set; }
        /// <summary>
        /// TaxId is sensitive like the bank data and belongs to this model only.
        /// </summary>
        public string TaxId { get; set; }
    }
}
