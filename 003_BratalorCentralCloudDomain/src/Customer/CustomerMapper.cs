/*
 * Turns Chargify customer records into domain CustomerModel objects, cleaning email, phone,
 * company and shipping address along the way, and pairs customers with metadata read through
 * MetadataReader. MapAsync is the core mapping step, and MapAllAsync and one
 * MapAndFetchMetadataAsync overload call it. The metadata paths either fetch metadata for one
 * customer, or fetch it once for a whole batch and then filter it per customer. GetMetadata turns
 * the raw metadata list into a CustomerMetadataModel by looking up fixed key names, with helpers
 * that parse enums, credentials and dates. Customer Ids are held as strings and parsed back to
 * long for metadata lookups, so they must be numeric.
 */
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Address.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Customer.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Metadata.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ZettaVision.CloudCore.Domain.Models;

using CustomerAPIModel = Bratalor.Chargify.Domain.Customer.Models.CustomerModel;

namespace Bratalor.Central.Cloud.Domain.Customer;

public class CustomerMapper
{
    private readonly IPhoneValidator phoneValidator;
    private readonly MetadataReader metadataReader;
    private readonly StreetAddressValidator streetAddressValidator;

    public CustomerMapper(
        MetadataReader metadataReader,
        StreetAddressValidator streetAddressValidator,
        IPhoneValidator phoneValidator)
    {
        this.metadataReader = metadataReader;
        this.streetAddressValidator = streetAddressValidator;
        this.phoneValidator = phoneValidator;
    }

    /// <summary>
    /// Maps the records one at a time, awaiting each MapAsync before starting the next, so the
    /// output order matches the input order. A null or empty input gives an empty list, not null.
    /// </summary>
    public async Task<IEnumerable<CustomerModel>> MapAllAsync(IEnumerable<CustomerAPIModel> chargifyCustomers)
    {
        if (chargifyCustomers == null || !chargifyCustomers.Any())
        {
            return new List<CustomerModel>();
        }

        List<CustomerModel> customerModels = new List<CustomerModel>();
        foreach (CustomerAPIModel c in chargifyCustomers)
        {
            CustomerModel customerModel =
                await MapAsync(c).ConfigureAwait(continueOnCapturedContext: false);

            customerModels.Add(customerModel);
        }

        return customerModels;

    }

    public async Task<IEnumerable<CustomerWithMetadataModel>> MapAllWithMetadataAsync(IEnumerable<CustomerModel> customers)
    {
        if (customers == null || !customers.Any())
        {
            return new List<CustomerWithMetadataModel>();
        }

        // A single batched metadata call covers every customer Id, so there is no request per
        // customer. long.Parse throws FormatException if any Id is not a whole number, such as
        // "12a".
        IEnumerable<MetadataModel> allMetadata = await metadataReader
            .GetAllMetadataForCustomersAsync(customers.Select(c => long.Parse(c.Id)).ToList())
            .ConfigureAwait(continueOnCapturedContext: false);

        List<CustomerWithMetadataModel> customerWithMetadataModels = new List<CustomerWithMetadataModel>();
        foreach (CustomerModel customer in customers)
        {
            // Picks this customer's entries out of the batch already fetched, so no further
            // service call happens inside the loop.
            IEnumerable<MetadataModel> metadataForCustomer = metadataReader
                .FilterMetadataForResource(long.Parse(customer.Id), allMetadata);

            CustomerWithMetadataModel customerWithMetadataModel =
                MapWithMetadata(customer, metadataForCustomer);

            customerWithMetadataModels.Add(customerWithMetadataModel);
        }

        return customerWithMetadataModels;
    }

    /// <summary>
    /// Unlike MapWithMetadata, this overload does not run CustomerPropertyCalculator.AddProperties.
    /// The customer keeps whatever calculated properties it already has.
    /// </summary>
    public async Task<CustomerWithMetadataModel> MapAndFetchMetadataAsync(CustomerModel customerModel)
    {
        CustomerWithMetadataModel model = new CustomerWithMetadataModel() { Customer = customerModel };

        IEnumerable<MetadataModel> metadataForCustomer = await this.metadataReader
            .GetAllMetadataForCustomerAsync(long.Parse(customerModel.Id))
            .ConfigureAwait(continueOnCapturedContext: false);

        model.Metadata = GetMetadata(metadataForCustomer);

        return model;
    }

    /// <summary>
    /// Maps the Chargify record first, which runs the address validator and the property
    /// calculator. It then fetches metadata by the record's own numeric Id rather than by parsing
    /// the mapped string Id.
    /// </summary>
    public async Task<CustomerWithMetadataModel> MapAndFetchMetadataAsync(CustomerAPIModel chargifyCustomer)
    {
        CustomerWithMetadataModel model = new CustomerWithMetadataModel()
        {
            Customer = await MapAsync(chargifyCustomer).ConfigureAwait(continueOnCapturedContext: false),
        };

        IEnumerable<MetadataModel> metadataForCustomer =
            await this.metadataReader
            .GetAllMetadataForCustomerAsync(chargifyCustomer.Id)
            .ConfigureAwait(continueOnCapturedContext: false);

        model.Metadata = GetMetadata(metadataForCustomer);

        return model;
    }

    CustomerWithMetadataModel MapWithMetadata(CustomerModel customer, IEnumerable<MetadataModel> metadataForCustomer)
    {
        // Recomputes calculated properties on the customer passed in. The same instance is then
        // returned inside the wrapper.
        CustomerPropertyCalculator.AddProperties(customer);

        return new CustomerWithMetadataModel()
        {
            Customer = customer,
            Metadata = GetMetadata(metadataForCustomer)
        };
    }

    /// <summary>
    /// The normalized email, phone and organization are written back into chargifyCustomer, so the
    /// caller's object changes too. The address is validated before any of those fields are
    /// touched.
    /// </summary>
    public async Task<CustomerModel> MapAsync(CustomerAPIModel chargifyCustomer)
    {
        StreetAddressModel shippingAddress =
            await GetShippingAddressAsync(chargifyCustomer).ConfigureAwait(continueOnCapturedContext: false);
        
        chargifyCustomer.Email = EmailValidator.Normalize(chargifyCustomer.Email);
        // An email that still fails validation after normalizing becomes null instead of failing
        // the whole mapping.
        if (!EmailValidator.IsValid(chargifyCustomer.Email))
        {
            chargifyCustomer.Email = null;
        }

        chargifyCustomer.Phone = this.phoneValidator.Normalize(chargifyCustomer.Phone);

        // An empty organization becomes null, so Company is null rather than "" when no company is
        // set.
        if (string.IsNullOrEmpty(chargifyCustomer.Organization))
        {
            chargifyCustomer.Organization = null;
        }

        // The numeric Chargify Id becomes a string here; the metadata methods above parse it back
        // with long.Parse.
        CustomerModel customer = new CustomerModel()
        {
            Id = chargifyCustomer.Id.ToString(),
            AggregateInfo = new AggregateInfoModel()
            {
                CreatedDate = chargifyCustomer.CreatedAt,
                LastModifiedDate = chargifyCustomer.UpdatedAt
            },
            UserId = chargifyCustomer.Reference,
            Name = new PersonNameSummaryModel()
            {
                FirstName = chargifyCustomer.FirstName,
                LastName = chargifyCustomer.LastName
            },
            Email = chargifyCustomer.Email,
            Phone = chargifyCustomer.Phone,
            Company = chargifyCustomer.Organization,
            ShippingAddress = shippingAddress,
            
        };

        // Calculated properties are added last, after every mapped field has been set from the
        // cleaned values.
        CustomerPropertyCalculator.AddProperties(customer);

        return customer;
    }

    /// <summary>
    /// Builds the metadata model from fixed key names, one key per field. Gender, Type and
    /// MedicalCredentials go through local helpers that parse and post-process the text; the other
    /// fields come straight from MetadataReader.
    /// </summary>
    private CustomerMetadataModel GetMetadata(IEnumerable<MetadataModel> metadataForCustomer)
    {
        return new CustomerMetadataModel
        {
            Gender = GetGender(metadataForCustomer),
            DateOfBirth = this.metadataReader.GetDate("Date of Birth", metadataForCustomer),
            Type = GetType(metadataForCustomer),
            CompassAccountId = metadataReader.GetStringFromMetadata("Compass Account ID", metadataForCustomer),
            ProClinicId = metadataReader.GetStringFromMetadata("Pro Clinic ID", metadataForCustomer),
            InsightsAccountId = metadataReader.GetStringFromMetadata("Insights Account ID", metadataForCustomer),
            LinkAccountId = metadataReader.GetStringFromMetadata("Link Account ID", metadataForCustomer),
            LegacyNetSuiteCustomerIds = metadataReader.GetIEnumerableStringFromMetadata("Legacy NS Customer Internal ID", metadataForCustomer),
            NetSuiteCustomerId = metadataReader.GetStringFromMetadata("NS Customer Internal ID", metadataForCustomer),
            TimeZoneId = metadataReader.GetStringFromMetadata("Time Zone ID", metadataForCustomer),
            MedicalCredentials = GetMedicalCredentials(metadataForCustomer),
            PrescriptionIssuedBy = metadataReader.GetStringFromMetadata("Prescription Issued By", metadataForCustomer),
            PhoneExtension = metadataReader.GetStringFromMetadata("Phone Extension", metadataForCustomer),
            SalesforcePartnerId = metadataReader.GetStringFromMetadata("Salesforce Partner ID", metadataForCustomer)
        };
    }

    private GenderEnum? GetGender(IEnumerable<MetadataModel> metadataForCustomer)
    {
        string genderText = this.metadataReader.GetStringFromMetadata("Gender", metadataForCustomer);
        // Missing or empty text returns null, and so does text that Enum.TryParse rejects, so a
        // bad value never throws. Because ignoreCase is true, the letter case in the metadata does
        // not matter.
        if (string.IsNullOrEmpty(genderText))
        {
            return null;
        }

        if (Enum.TryParse(typeof(GenderEnum), genderText, ignoreCase: true, out object? genderObj))
        {
            return (GenderEnum)genderObj;
        }

        return null;
    }

    /// <summary>
    /// Copies Chargify's flat address fields into a StreetAddressModel, mapping State to
    /// Subdivision and Zip to PostalCode. If the validator rejects the address, the customer gets
    /// no shipping address at all (null), not a partial one.
    /// </summary>
    private async Task<StreetAddressModel> GetShippingAddressAsync(CustomerAPIModel chargifyCustomer)
    {
        StreetAddressModel streetAddress = new StreetAddressModel()
        {
            Line1 = chargifyCustomer.Address,
            Line2 = chargifyCustomer.Address2,
            City = chargifyCustomer.City,
            Country = chargifyCustomer.Country,
            Subdivision = chargifyCustomer.State,
            PostalCode = chargifyCustomer.Zip
        };

        bool isValid = await streetAddressValidator
            .IsValidAsync(streetAddress)
            .ConfigureAwait(continueOnCapturedContext: false);

        if (!isValid)
        {
            return null;
        }

        // The value of NormalizeAsync is not used; the instance handed to it is the one returned.
        await streetAddressValidator
            .NormalizeAsync(streetAddress)
            .ConfigureAwait(continueOnCapturedContext: false);

        return streetAddress;
    }

    CustomerTypeEnum? GetType(IEnumerable<MetadataModel> metadataForCustomer)
    {
        string customerType = metadataReader.GetStringFromMetadata("Customer Type", metadataForCustomer);
        
        // Same rule as GetGender: empty or unparseable Customer Type text gives null.
        if (string.IsNullOrEmpty(customerType))
        {
            return null;
        }

        if (Enum.TryParse(typeof(CustomerTypeEnum), customerType, ignoreCase: true, out object? customerTypeObj))
        {
            return (CustomerTypeEnum)customerTypeObj;
        }

        return null;
    }

    /// <summary>
    /// Example: Credentials "Other" with Credentials Other "X" gives Name "X" and CustomName true.
    /// Credentials "Y" gives Name "Y" and CustomName false, whatever Credentials Other holds. With
    /// neither key set, Name is null and CustomName is false.
    /// </summary>
    CustomerMetadataMedicalCredentialsModel GetMedicalCredentials(IEnumerable<MetadataModel> metadataForCustomer)
    {
        string? medicalCredentialName = metadataReader.GetStringFromMetadata("Credentials", metadataForCustomer);
        if (string.IsNullOrEmpty(medicalCredentialName))
        {
            medicalCredentialName = null;
        }

        string? customMedicalCredentialsName = metadataReader.GetStringFromMetadata("Credentials Other", metadataForCustomer);
        // The literal "Other" is treated like an empty choice, which lets the free-text
        // Credentials Other value take its place when one is present.
        if (medicalCredentialName == "Other")
        {
            medicalCredentialName = null;
        }

        bool useCustomMedicalCredentialsName = medicalCredentialName == null && !string.IsNullOrEmpty(customMedicalCredentialsName);

        string? issuedDateValue = metadataReader.GetStringFromMetadata("Credentials Issued Date", metadataForCustomer);
        // IssuedDate stays null when GetDateTime yields no value for the issued-date text;
        // otherwise that value is wrapped in a DateModel.
        DateTime? issuedDateTime = metadataReader.GetDateTime(issuedDateValue);

        return new CustomerMetadataMedicalCredentialsModel() 
        {
            Name = useCustomMedicalCredentialsName ? customMedicalCredentialsName : medicalCredentialName,
            CustomName = useCustomMedicalCredentialsName,
            DocumentNumber = metadataReader.GetStringFromMetadata("Credentials Document Number", metadataForCustomer),
            IssuedBy = metadataReader.GetStringFromMetadata("Credentials Issued By", metadataForCustomer),
            IssuedDate = !issuedDateTime.HasValue ? null : new DateModel(issuedDateTime.Value)
        };
    }
}
