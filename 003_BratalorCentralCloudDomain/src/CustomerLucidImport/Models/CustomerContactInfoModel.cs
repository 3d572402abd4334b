namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models
{
    /// <summary>
    ///     A model of customer contact information
    /// </summary>
    public class CustomerContactInfoModel
    {
        /// <summary>
        ///     Gets or sets the company name
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        ///     Gets or sets the first line of the contact's address.
        /// </summary>
        public string ShippingAddressLine1 { get; set; }

        /// <summary>
        ///     Gets or sets the second line of the contact's address.
        /// </summary>
        public string ShippingAddressLine2 { get; set; }

        /// <summary>
        ///     Gets or sets the contact's shipping address city.
        /// </summary>
        public string ShippingAddressCity { get; set; }

        /// <summary>
        ///     Gets or sets the contact's shipping address state.
        /// </summary>
        public string ShippingAddressState { get; set; }

        /// <summary>
        ///     Gets or sets the contact's shipping address country.
        /// </summary>
        public string ShippingAddressCountry { get; set; }

        /// <summary>
        ///     Gets or sets the contact's shipping address postal code.
        /// </summary>
        public string ShippingAddressPostalCode { get; set; }

        /// <summary>
        ///     Gets or sets the contact's email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        ///     Gets or sets the contact's fax.
        /// </summary>
        public string Fax { get; set; }

        /// <summary>
        ///     Gets or sets the contact's office phone.
        /// </summary>
        public string OfficePhone { get; set; }

        /// <summary>
        ///     Gets or sets the contact's website.
        /// </summary>
        public string Website { get; set; }
    }
}
