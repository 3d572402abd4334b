/*
 * Implements the customer commands against the billing service's customer and metadata clients,
 * the CRM partner client and the target system's client service. Contact changes validate and
 * normalize name, e-mail, phone and address, build one billing request and finish in ChangeAsync.
 * Metadata changes go through SetMetadataAsync, where a blank value deletes its field. The
 * with-metadata handlers call the plain create or change handler, then write the metadata and read
 * the result back. After each write to the billing service the cache is refreshed, and customer
 * ids are strings that must parse as long.
 */
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Address.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Infrastructure;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Chargify.Domain.Customer;
using Bratalor.Chargify.Domain.Metadata;
using Bratalor.Chargify.Domain.Metadata.Commands;
using Bratalor.Chargify.Domain.Metadata.Commands.Requests;
using Bratalor.Salesforce.Domain.Partner;
using Bratalor.Salesforce.Domain.Partner.Commands;
using Bratalor.Salesforce.Domain.Partner.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Queries;
using LucidClientCommands = Bratalor.Lucid.Cloud.Domain.Client.Commands;
using LucidRequests = Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using ChargifyCustomerCommands = Bratalor.Chargify.Domain.Customer.Commands;
using ChargifyCustomerRequests = Bratalor.Chargify.Domain.Customer.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands;

/// <summary>
/// Customers live in the billing service: the contact fields on the billing customer (its reference is the user id)
/// and the rest as metadata fields under the names that CustomerMapper reads. After every change the cached copy
/// of the customer with metadata is refreshed.
/// </summary>
public class CustomerCommandHandler : ICustomerCommandHandler
{
    /// <summary>
    /// The billing service's customer client, which reads a customer by numeric id and creates and
    /// changes customers.
    /// </summary>
    private readonly ICustomerWebClient customerWebClient;
    private readonly IMetadataWebClient metadataWebClient;
    private readonly CustomerMapper customerMapper;
    private readonly ICustomerQueryHandler customerQueryHandler;
    /// <summary>
    /// Recaches the customer with metadata after writes to the billing service.
    /// </summary>
    private readonly ICachedCustomerWithMetadataCommandHandler cachedCustomerWithMetadataCommandHandler;
    private readonly IPhoneValidator phoneValidator;
    private readonly StreetAddressValidator streetAddressValidator;
    /// <summary>
    /// Runs before any write in every handler that carries medical credentials, so rejected
    /// credentials leave the billing customer untouched.
    /// </summary>
    private readonly CustomerMedicalCredentialsValidator medicalCredentialsValidator;
    private readonly IUserQueryHandler userQueryHandler;
    private readonly IPartnerWebClient salesforcePartnerWebClient;
    /// <summary>
    /// Reads the spreadsheet rows for the client upload and is used only there.
    /// </summary>
    private readonly ICustomerClientExcelReader customerClientExcelReader;
    /// <summary>
    /// The target system's client service, called only by the client upload.
    /// </summary>
    private readonly Bratalor.Lucid.WebClient.Domain.Client.IClientWebClient lucidClientWebClient;

    public CustomerCommandHandler(ICustomerWebClient customerWebClient, IMetadataWebClient metadataWebClient, CustomerMapper customerMapper,
        ICustomerQueryHandler customerQueryHandler, ICachedCustomerWithMetadataCommandHandler cachedCustomerWithMetadataCommandHandler,
        IPhoneValidator phoneValidator, StreetAddressValidator streetAddressValidator, CustomerMedicalCredentialsValidator medicalCredentialsValidator,
        IUserQueryHandler userQueryHandler, IPartnerWebClient salesforcePartnerWebClient,
        ICustomerClientExcelReader customerClientExcelReader, Bratalor.Lucid.WebClient.Domain.Client.IClientWebClient lucidClientWebClient)
    {
        this.customerWebClient = customerWebClient;
        this.metadataWebClient = metadataWebClient;
        this.customerMapper = customerMapper;
        this.customerQueryHandler = customerQueryHandler;
        this.cachedCustomerWithMetadataCommandHandler = cachedCustomerWithMetadataCommandHandler;
        this.phoneValidator = phoneValidator;
        this.streetAddressValidator = streetAddressValidator;
        this.medicalCredentialsValidator = medicalCredentialsValidator;
        this.userQueryHandler = userQueryHandler;
        this.salesforcePartnerWebClient = salesforcePartnerWebClient;
        this.customerClientExcelReader = customerClientExcelReader;
        this.lucidClientWebClient = lucidClientWebClient;
    }

    /// <summary>
    /// Create always validates phone and address, since both skip flags are false. The change
    /// request from GetChargifyRequestAsync is copied property by property into a create request
    /// and sent with an empty identifier. The result is then mapped and the cache refreshed under
    /// the mapped id.
    /// </summary>
    public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerCreateRequest> command, CancellationToken cancellationToken = default)
    {
        // A null request throws before anything is read or written.
        var request = command.Request ?? throw new ArgumentNullException(nameof(command.Request));
        var chargifyRequest = await this.GetChargifyRequestAsync(request.Name, request.Email, request.UserId, request.Phone, request.Company, request.ShippingAddress, false, false, cancellationToken).ConfigureAwait(false);
        var customer = await this.customerWebClient.HandleAsync(new ChargifyCustomerCommands.CustomerCommand<ChargifyCustomerRequests.CustomerCreateRequest>(
            new ChargifyCustomerCommands.CustomerIdentifier(), Copy<ChargifyCustomerRequests.CustomerCreateRequest>(chargifyRequest)), cancellationToken).ConfigureAwait(false);
        var model = await this.customerMapper.MapAsync(customer).ConfigureAwait(false);
        await this.RefreshCacheAsync(model.Id, cancellationToken).ConfigureAwait(false);
        return model;
    }

    /// <summary>
    /// Credentials are validated before the customer is created, so invalid credentials leave
    /// nothing behind. The metadata is then written, and RefreshAsync refreshes the cache a second
    /// time and reads the customer back.
    /// </summary>
    public async Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerCreateWithMetadataRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request?.Customer == null) throw new ArgumentNullException(nameof(command.Request.Customer));
        if (command.Request.Metadata == null) throw new ArgumentNullException(nameof(command.Request.Metadata));
        await this.medicalCredentialsValidator.ValidateAsync(command.Request.Metadata.MedicalCredentials).ConfigureAwait(false);

        var customer = await this.HandleAsync(new CustomerCommand<CustomerCreateRequest>(command.Identifier, command.Request.Customer, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        // MetadataValues lists every field, so any field left null in the request is removed
        // rather than kept; for example, a request without TimeZoneId deletes a stored "Time Zone
        // ID".
        await this.SetMetadataAsync(customer.Id, MetadataValues(command.Request.Metadata), cancellationToken).ConfigureAwait(false);
        return await this.RefreshAsync(customer.Id, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Follows the same order as the create: validate credentials, change the billing fields, then
    /// replace all metadata and read the customer back.
    /// </summary>
    public async Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangeWithMetadataRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request?.Customer == null) throw new ArgumentNullException(nameof(command.Request.Customer));
        if (command.Request.Metadata == null) throw new ArgumentNullException(nameof(command.Request.Metadata));
        await this.medicalCredentialsValidator.ValidateAsync(command.Request.Metadata.MedicalCredentials).ConfigureAwait(false);

        await this.HandleAsync(new CustomerCommand<CustomerChangeRequest>(command.Identifier, command.Request.Customer, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        await this.SetMetadataAsync(command.Identifier.Id, MetadataValues(command.Request.Metadata), cancellationToken).ConfigureAwait(false);
        return await this.RefreshAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
    }

    public async Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangeMetadataRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request?.Metadata == null) throw new ArgumentNullException(nameof(command.Request.Metadata));
        await this.medicalCredentialsValidator.ValidateAsync(command.Request.Metadata.MedicalCredentials).ConfigureAwait(false);
        // The result is discarded; the lookup runs before any metadata is written, so if it throws
        // nothing has changed.
        await this.GetChargifyCustomerAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);

        await this.SetMetadataAsync(command.Identifier.Id, MetadataValues(command.Request.Metadata), cancellationToken).ConfigureAwait(false);
        return await this.RefreshAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
    }

    public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request ?? throw new ArgumentNullException(nameof(command.Request));
        // The stored customer is read first; its numeric id addresses the change, and some of its
        // fields are carried over into the request.
        var current = await this.GetChargifyCustomerAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
        // Unlike the create, this request may skip the phone and address checks through its two
        // flags.
        var chargifyRequest = await this.GetChargifyRequestAsync(request.Name, request.Email, request.UserId, request.Phone, request.Company, request.ShippingAddress,
            request.SkipPhoneValidation, request.SkipAddressValidation, cancellationToken).ConfigureAwait(false);
        (chargifyRequest.CcEmails, chargifyRequest.Locale, chargifyRequest.VatNumber, chargifyRequest.TaxExempt) = (current.CcEmails, current.Locale, current.VatNumber, current.TaxExempt);
        // CcEmails, Locale, VatNumber and TaxExempt were copied from the stored customer just
        // above, because GetChargifyRequestAsync does not set them.
        return await this.ChangeAsync(current.Id, chargifyRequest, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Changes name, e-mail, phone, company and address; the user id stays as it is.</summary>
    public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeContactInfoRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request ?? throw new ArgumentNullException(nameof(command.Request));
        var current = await this.GetChargifyCustomerAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
        // Reuses the full change path with the stored Reference as UserId, so the link to the user
        // is kept; both validations run because the skip flags stay false.
        return await this.HandleAsync(new CustomerCommand<CustomerChangeRequest>(command.Identifier, new CustomerChangeRequest
        {
            Name = request.Name,
            Email = request.Email,
            UserId = current.Reference,
            Phone = request.Phone,
            Company = request.Company,
            ShippingAddress = request.ShippingAddress,
        }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Changes the contact info, then how the customer's partner is paid in the CRM.</summary>
    public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeContactInfoAndPartnerRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request?.Customer == null) throw new ArgumentNullException(nameof(command.Request.Customer));
        var partner = command.Request.Partner ?? throw new ArgumentNullException(nameof(command.Request.Partner));
        // The partner is looked up before the contact info changes, so a failing lookup leaves the
        // customer as it was.
        var partnerModel = await this.customerQueryHandler.HandleAsync(new CustomerGetPartnerWithCustomerIdQuery { CustomerId = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

        var customer = await this.HandleAsync(new CustomerCommand<CustomerChangeContactInfoRequest>(command.Identifier, command.Request.Customer, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        // Ach maps to "ACH" and any other method to "PayPal"; the PayPal and ACH details come from
        // whichever block is set, and the rest stay null.
        await this.salesforcePartnerWebClient.HandleAsync(new PartnerCommand<PartnerChangePaymentRequest>(new PartnerIdentifier { Id = partnerModel.Id }, new PartnerChangePaymentRequest
        {
            PaymentMethod = partner.PaymentMethod == CustomerPartnerPaymentMethodEnum.Ach ? "ACH" : "PayPal",
            TaxIdNumber = partner.TaxId,
            PaymentEmail = partner.PayPal?.Email,
            AchBankName = partner.Ach?.BankName,
            AchAccountNumber = partner.Ach?.AccountNumber,
            AchRoutingNumber = partner.Ach?.RoutingNumber,
        }), cancellationToken).ConfigureAwait(false);
        return customer;
    }

    public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeUserIdRequest> command, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(command.Request?.UserId, nameof(command.Request.UserId));
        var current = await this.GetChargifyCustomerAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
        // Copy carries over every writable property of the stored customer that has the same name,
        // so only Reference differs from what is stored.
        var request = Copy<ChargifyCustomerRequests.CustomerChangeRequest>(current);
        request.Reference = command.Request.UserId;
        return await this.ChangeAsync(current.Id, request, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Takes the e-mail of the customer's user; a customer without a user is left as it is.</summary>
    public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerRefreshUserEmailRequest> command, CancellationToken cancellationToken = default)
    {
        var current = await this.GetChargifyCustomerAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
        // With no linked user, the stored customer is mapped and returned with no write and no
        // cache refresh.
        if (string.IsNullOrEmpty(current.Reference))
        {
            return await this.customerMapper.MapAsync(current).ConfigureAwait(false);
        }

        // Reference holds the user id, so the user is read by it.
        var user = await this.userQueryHandler.HandleAsync(new UserGetByIdQuery { Id = current.Reference }, cancellationToken).ConfigureAwait(false);
        var request = Copy<ChargifyCustomerRequests.CustomerChangeRequest>(current);
        // Throws if the user's e-mail is missing or does not parse, which leaves the customer
        // unchanged.
        request.Email = EmailValidator.NormalizeAndValidate(user.Email);
        return await this.ChangeAsync(current.Id, request, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>A customer without a user is linked to the user with its e-mail, when there is one.</summary>
    public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerAddUserIdIfNeededRequest> command, CancellationToken cancellationToken = default)
    {
        var current = await this.GetChargifyCustomerAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
        if (!string.IsNullOrEmpty(current.Reference))
        {
            return await this.customerMapper.MapAsync(current).ConfigureAwait(false);
        }

        // An e-mail is needed to find the user, and it is lower-cased for the lookup.
        RequiredStringValidator.Validate(current.Email, nameof(current.Email));
        ZettaVision.CloudCore.Domain.User.Models.UserModel user;
        try
        {
            user = await this.userQueryHandler.HandleAsync(new UserGetByEmailQuery { Email = current.Email.ToLowerInvariant() }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            // With no user for that e-mail, the customer is returned unchanged and the cache is
            // not refreshed.
            return await this.customerMapper.MapAsync(current).ConfigureAwait(false);
        }

        // Goes through the change-user-id handler, which writes Reference and refreshes the cache.
        return await this.HandleAsync(new CustomerCommand<CustomerChangeUserIdRequest>(command.Identifier, new CustomerChangeUserIdRequest { UserId = user.Id }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// A null request or a null id removes the field, since SetMetadataAsync deletes blank values.
    /// </summary>
    public Task HandleAsync(CustomerCommand<CustomerChangeInsightsAccountIdRequest> command, CancellationToken cancellationToken = default) =>
        this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, ("Insights Account ID", command.Request?.InsightsAccountId));

    public async Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangeMedicalCredentialsRequest> command, CancellationToken cancellationToken = default)
    {
        // With no request, null credentials reach the validator; if it lets them pass, all five
        // credential fields are removed.
        await this.medicalCredentialsValidator.ValidateAsync(command.Request?.MedicalCredentials).ConfigureAwait(false);
        await this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, MedicalCredentialValues(command.Request?.MedicalCredentials)).ConfigureAwait(false);
        // ChangeMetadataAsync has already refreshed the cache, so this call only reads the result.
        return await this.customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
    }

    public async Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangePrescriptionIssuedByRequest> command, CancellationToken cancellationToken = default)
    {
        await this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, ("Prescription Issued By", command.Request?.PrescriptionIssuedBy)).ConfigureAwait(false);
        return await this.customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
    }

    public Task HandleAsync(CustomerCommand<CustomerChangeLucidAccountIdRequest> command, CancellationToken cancellationToken = default) =>
        this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, ("Link Account ID", command.Request?.LucidAccountId));

    public Task HandleAsync(CustomerCommand<CustomerChangeCompassAccountIdRequest> command, CancellationToken cancellationToken = default) =>
        this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, ("Compass Account ID", command.Request?.CompassAccountId));

    public Task HandleAsync(CustomerCommand<CustomerChangeProClinicIdRequest> command, CancellationToken cancellationToken = default) =>
        this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, ("Pro Clinic ID", command.Request?.ProClinicId));

    /// <summary>Adds the legacy id to the customer's list of legacy NetSuite ids (once).</summary>
    public async Task HandleAsync(CustomerCommand<CustomerChangeLegacyNetSuiteCustomerIdRequest> command, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(command.Request?.LegacyNetSuiteCustomerId, nameof(command.Request.LegacyNetSuiteCustomerId));
        // Reads the customer with metadata to get the stored list, which is merged rather than
        // replaced.
        var customer = await this.customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        // For example, stored 10 and 20 plus 20 gives "10,20", and plus 30 gives "10,20,30".
        // Distinct compares exactly, so ids that differ only in spaces or case stay separate.
        var ids = (customer.Metadata.LegacyNetSuiteCustomerIds ?? Enumerable.Empty<string>()).Append(command.Request.LegacyNetSuiteCustomerId).Distinct();
        await this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, ("Legacy NS Customer Internal ID", string.Join(",", ids))).ConfigureAwait(false);
    }

    public Task HandleAsync(CustomerCommand<CustomerChangeSalesforcePartnerIdRequest> command, CancellationToken cancellationToken = default) =>
        this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, ("Salesforce Partner ID", command.Request?.SalesforcePartnerId));

    public Task HandleAsync(CustomerCommand<CustomerChangeNetSuiteCustomerIdRequest> command, CancellationToken cancellationToken = default) =>
        this.ChangeMetadataAsync(command.Identifier.Id, cancellationToken, ("NS Customer Internal ID", command.Request?.NetSuiteCustomerId));

    /// <summary>
    /// Adds the spreadsheet's clients to the customer's account in the target system (lucid). Each row is checked
    /// first: names, gender and birth date are required, a parent needs a valid e-mail and may give a phone, a child
    /// (a row with ParentEmail) has neither and names a parent of this file or of the account; an e-mail already
    /// in the account or earlier in the file is a duplicate. Rows with errors are not created.
    /// </summary>
    public async Task<CustomerClientImportResultModel> HandleAsync(CustomerCommand<CustomerUploadClientsRequest> command, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(command.Request?.TargetSystemId, nameof(command.Request.TargetSystemId));
        // Only the exact, case-sensitive value "lucid" passes.
        if (command.Request.TargetSystemId != "lucid") throw new ObjectNotFoundException(command.Request.TargetSystemId + " is not a support TargetSystemId. The only supported value is lucid");
        if (command.Request.File == null) throw new ArgumentNullException(nameof(command.Request.File));

        var customer = await this.customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        // Clients go into the account stored under "Link Account ID"; without it, nothing is read
        // or created.
        if (string.IsNullOrEmpty(customer.Metadata.LinkAccountId))
            throw new ObjectNotFoundException("Customer " + command.Identifier.Id + " LinkAccountId not found");

        // Paged = false asks for all of the account's clients in one call. They feed both the
        // e-mail map and the duplicate-child check.
        var existing = (await this.lucidClientWebClient.HandleAsync(new Bratalor.Lucid.Cloud.Domain.Client.Queries.ClientGetAllQuery { AccountId = customer.Metadata.LinkAccountId, Paged = false }, cancellationToken).ConfigureAwait(false)).Items.ToList();
        // Maps each lower-cased e-mail to its client id, for clients that have an e-mail. Two
        // existing clients whose e-mails match when case is ignored make this constructor throw
        // ArgumentException before any row is read.
        var emails = new Dictionary<string, string>(existing.Where(c => !string.IsNullOrEmpty(c.ContactInfo?.Email)).Select(c => KeyValuePair.Create(c.ContactInfo.Email.ToLowerInvariant(), c.Id)));
        // Holds keys of the form parent e-mail|first|last, lower-cased, for the child rows already
        // seen in this file.
        var children = new HashSet<string>();
        var results = new List<CustomerClientExcelRowImportResultModel>();

        // Rows are handled in file order, and the e-mail map grows as parents are created, so a
        // parent row must come before its children.
        foreach (var row in this.customerClientExcelReader.GetClientsWithLucidFile(command.Request.File))
        {
            // A row with no client becomes an empty model, so all its required fields are reported
            // missing.
            var client = row.Client ?? new CustomerClientModel();
            // MissingGender and MissingDateOfBirth are set only when the cell was not already
            // invalid, so one cell is never listed as both invalid and missing.
            var result = new CustomerClientExcelRowImportResultModel
            {
                Row = row.Row,
                InvalidGender = row.InvalidGender,
                InvalidDateOfBirth = row.InvalidDateOfBirth,
                MissingFirstName = string.IsNullOrWhiteSpace(client.FirstName),
                MissingLastName = string.IsNullOrWhiteSpace(client.LastName),
                MissingGender = !row.InvalidGender && client.Gender == null,
                MissingDateOfBirth = !row.InvalidDateOfBirth && client.DateOfBirth == null,
            };
            // The result is added before the checks finish, so every row, failed or created,
            // counts in the totals.
            results.Add(result);
            // A row with a ParentEmail is a child; any other row is a parent with its own contact
            // info.
            var isChild = !string.IsNullOrWhiteSpace(client.ParentEmail);
            // Stays null for parents; for a child it receives the id of the parent that was found.
            string parentId = null;
            if (isChild)
            {
                // A child must not carry its own e-mail or phone; either one flags the row.
                result.ChildWithEmail = !string.IsNullOrWhiteSpace(client.Email);
                result.ChildWithPhone = !string.IsNullOrWhiteSpace(client.Phone);
                // The parent is looked for only among existing clients and parents created from
                // earlier rows; parentId stays null when it is not found.
                result.ParentNotFound = !emails.TryGetValue(client.ParentEmail.Trim().ToLowerInvariant(), out parentId);
                // A child is a duplicate if the same parent, first name and last name appeared
                // earlier in the file, or if the found parent already has a client with those
                // names, ignoring case. When the parent is not found, only the first test applies.
                result.DuplicateChild = !children.Add($"{client.ParentEmail.Trim().ToLowerInvariant()}|{client.FirstName?.Trim()}|{client.LastName?.Trim()}".ToLowerInvariant())
                    || existing.Any(c => c.ParentId == parentId && parentId != null && string.Equals(c.PersonInfo?.Name?.FirstName, client.FirstName?.Trim(), StringComparison.OrdinalIgnoreCase) && string.Equals(c.PersonInfo?.Name?.LastName, client.LastName?.Trim(), StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // A parent row needs its own e-mail.
                result.MissingEmail = string.IsNullOrWhiteSpace(client.Email);
                // Validity is checked only when an e-mail is given, so a blank one is reported as
                // missing, not invalid.
                result.InvalidEmail = !result.MissingEmail && !EmailValidator.IsValid(EmailValidator.Normalize(client.Email));
                // Checked against existing e-mails and against parents created from earlier rows.
                // An earlier row with the same e-mail that failed is not in the map, so it does
                // not make this row a duplicate.
                result.DuplicateEmail = !result.MissingEmail && !result.InvalidEmail && emails.ContainsKey(EmailValidator.Normalize(client.Email).ToLowerInvariant());
                if (!string.IsNullOrWhiteSpace(client.Phone))
                {
                    // The normalized E.164 number replaces the cell value and is what the create
                    // sends; a number that fails is flagged, not thrown.
                    try { client.Phone = this.phoneValidator.NormalizeAndValidateE164(client.Phone); }
                    catch (ArgumentException) { result.InvalidPhone = true; }
                }
            }

            // A flagged row gets Error and is skipped without calling the client service.
            if (result.GetHasError())
            {
                result.Status = CustomerClientImportResultStatusEnum.Error;
                continue;
            }

            // Any failure while creating, except cancellation, is stored on the row and the loop
            // moves on; cancellation ends the whole import.
            try
            {
                var identifier = new Bratalor.Lucid.Cloud.Domain.Client.Commands.ClientIdentifier { AccountId = customer.Metadata.LinkAccountId };
                var personInfo = new Bratalor.Lucid.Cloud.Domain.Client.Models.ClientPersonInfoModel
                {
                    Name = new Bratalor.Lucid.Cloud.Domain.Common.Models.PersonNameModel { FirstName = client.FirstName.Trim(), LastName = client.LastName.Trim() },
                    Gender = client.Gender == GenderEnum.Female ? Bratalor.Lucid.Cloud.Domain.Client.Models.ClientGenderEnum.Female : Bratalor.Lucid.Cloud.Domain.Client.Models.ClientGenderEnum.Male,
                    DateOfBirth = new Bratalor.Lucid.Cloud.Domain.Common.Models.DateModel { Year = client.DateOfBirth.Year, Month = client.DateOfBirth.Month, Day = client.DateOfBirth.Day },
                };
                // A child is created under its parent's id with no contact info. A parent gets the
                // normalized e-mail and a phone, with a blank phone sent as null.
                var created = isChild
                    ? await this.lucidClientWebClient.HandleAsync(new LucidClientCommands.ClientCommand<LucidRequests.ClientCreateChildRequest>(identifier, new LucidRequests.ClientCreateChildRequest { PersonInfo = personInfo, ParentId = parentId }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false)
                    : await this.lucidClientWebClient.HandleAsync(new LucidClientCommands.ClientCommand<LucidRequests.ClientCreateRequest>(identifier, new LucidRequests.ClientCreateRequest
                    {
                        PersonInfo = personInfo,
                        ContactInfo = new Bratalor.Lucid.Cloud.Domain.Client.Models.ClientContactInfoModel { Email = EmailValidator.Normalize(client.Email), Phone = string.IsNullOrWhiteSpace(client.Phone) ? null : client.Phone },
                    }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                // Records the new parent's e-mail so later child rows can find it and later rows
                // with the same e-mail count as duplicates.
                if (!isChild) emails[created.ContactInfo.Email.ToLowerInvariant()] = created.Id;
                result.Status = CustomerClientImportResultStatusEnum.Created;
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                // The exception becomes an ErrorModel without trace logging, and the row goes into
                // the unexpected-error list.
                result.UnexpectedError = ExceptionToErrorConverter.Convert(e);
                result.Status = CustomerClientImportResultStatusEnum.Error;
            }
        }

        // Lists the row numbers of the results that pass a test; ToList fixes them before the
        // model is returned.
        IEnumerable<int> Rows(Func<CustomerClientExcelRowImportResultModel, bool> test) => results.Where(test).Select(r => r.Row).ToList();
        // The counts come from each row's final Status, while the row lists come from the flags,
        // so one row can appear in several lists.
        return new CustomerClientImportResultModel
        {
            CreateCount = results.Count(r => r.Status == CustomerClientImportResultStatusEnum.Created),
            ChangeCount = results.Count(r => r.Status == CustomerClientImportResultStatusEnum.Changed),
            SkipCount = results.Count(r => r.Status == CustomerClientImportResultStatusEnum.Skipped),
            ErrorCount = results.Count(r => r.Status == CustomerClientImportResultStatusEnum.Error),
            InvalidGenderRowIds = Rows(r => r.InvalidGender),
            InvalidDateOfBirthRowIds = Rows(r => r.InvalidDateOfBirth),
            InvalidPhoneRowIds = Rows(r => r.InvalidPhone),
            InvalidEmailRowIds = Rows(r => r.InvalidEmail),
            MissingFirstNameRowIds = Rows(r => r.MissingFirstName),
            MissingLastNameRowIds = Rows(r => r.MissingLastName),
            MissingGenderRowIds = Rows(r => r.MissingGender),
            MissingDateOfBirthRowIds = Rows(r => r.MissingDateOfBirth),
            MissingEmailRowIds = Rows(r => r.MissingEmail),
            ChildWithEmailRowIds = Rows(r => r.ChildWithEmail),
            ChildWithPhoneRowIds = Rows(r => r.ChildWithPhone),
            DuplicateEmailRowIds = Rows(r => r.DuplicateEmail),
            DuplicateChildRowIds = Rows(r => r.DuplicateChild),
            UnexpectedErrorRowIds = Rows(r => r.UnexpectedError != null),
            ParentNotFoundRowIds = Rows(r => r.ParentNotFound),
        };
    }

    ///////////////////////////////////////////////
    // Private Methods
    ///////////////////////////////////////////////

    private async Task<Bratalor.Chargify.Domain.Customer.Models.CustomerModel> GetChargifyCustomerAsync(string id, CancellationToken cancellationToken)
    {
        // The id must be present and a decimal number within the range of long; otherwise
        // long.Parse throws FormatException or OverflowException.
        RequiredStringValidator.Validate(id, nameof(id));
        return await this.customerWebClient.HandleAsync(new Bratalor.Chargify.Domain.Customer.Queries.CustomerGetByIdQuery { Id = long.Parse(id) }, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// The billing fields of a create or change: the name is required, the e-mail normalized and checked, the
    /// phone checked as E.164 and the address checked against the known countries unless skipped.
    /// </summary>
    private async Task<ChargifyCustomerRequests.CustomerChangeRequest> GetChargifyRequestAsync(PersonNameSummaryModel name, string email, string userId, string phone, string company,
        StreetAddressModel shippingAddress, bool skipPhoneValidation, bool skipAddressValidation, CancellationToken cancellationToken)
    {
        if (name == null) throw new ArgumentNullException(nameof(name));
        RequiredStringValidator.Validate(name.FirstName, nameof(name.FirstName));
        RequiredStringValidator.Validate(name.LastName, nameof(name.LastName));
        // An empty e-mail is stored as null; a given one is lower-cased, trimmed and must parse.
        email = string.IsNullOrEmpty(email) ? null : EmailValidator.NormalizeAndValidate(email);
        // With the skip flag set, the phone is kept as given, neither checked nor normalized.
        if (!string.IsNullOrEmpty(phone) && !skipPhoneValidation) phone = this.phoneValidator.NormalizeAndValidateE164(phone);
        if (shippingAddress != null && !skipAddressValidation) await this.streetAddressValidator.NormalizeAndValidateAsync(shippingAddress, cancellationToken).ConfigureAwait(false);

        // An empty user id, phone or company becomes null, and the names are trimmed. With no
        // address, all six address fields are null.
        return new ChargifyCustomerRequests.CustomerChangeRequest
        {
            Reference = string.IsNullOrEmpty(userId) ? null : userId,
            FirstName = name.FirstName.Trim(),
            LastName = name.LastName.Trim(),
            Email = email,
            Phone = string.IsNullOrEmpty(phone) ? null : phone,
            Organization = string.IsNullOrEmpty(company) ? null : company,
            Address = shippingAddress?.Line1,
            Address2 = shippingAddress?.Line2,
            City = shippingAddress?.City,
            State = shippingAddress?.Subdivision,
            Zip = shippingAddress?.PostalCode,
            Country = shippingAddress?.Country,
        };
    }

    /// <summary>
    /// Sends the change for the numeric id, maps the returned customer and refreshes the cache
    /// under the mapped id; every change to the billing fields ends here.
    /// </summary>
    private async Task<CustomerModel> ChangeAsync(long id, ChargifyCustomerRequests.CustomerChangeRequest request, CancellationToken cancellationToken)
    {
        var customer = await this.customerWebClient.HandleAsync(new ChargifyCustomerCommands.CustomerCommand<ChargifyCustomerRequests.CustomerChangeRequest>(
            new ChargifyCustomerCommands.CustomerIdentifier(id), request), cancellationToken).ConfigureAwait(false);
        var model = await this.customerMapper.MapAsync(customer).ConfigureAwait(false);
        await this.RefreshCacheAsync(model.Id, cancellationToken).ConfigureAwait(false);
        return model;
    }

    /// <summary>
    /// Shared by the single-field handlers: check the customer, write or remove the fields, then
    /// refresh the cache.
    /// </summary>
    private async Task ChangeMetadataAsync(string id, CancellationToken cancellationToken, params (string Name, string Value)[] values)
    {
        // The customer is read first, so metadata is never written for an id that fails to load;
        // the result itself is not used.
        await this.GetChargifyCustomerAsync(id, cancellationToken).ConfigureAwait(false);
        await this.SetMetadataAsync(id, values, cancellationToken).ConfigureAwait(false);
        await this.RefreshCacheAsync(id, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Blank values remove the field, the others are written.</summary>
    private async Task SetMetadataAsync(string id, IEnumerable<(string Name, string Value)> values, CancellationToken cancellationToken)
    {
        // Metadata is addressed by resource type and numeric customer id; a non-numeric id throws
        // FormatException here.
        var identifier = new MetadataIdentifier { ResourceType = "customers", ResourceId = long.Parse(id) };
        // Materialized once, so the two filters below do not enumerate the source twice.
        var list = values.ToList();
        // For example, Gender "Female" with Time Zone ID null gives one bulk change for Gender and
        // one bulk removal of Time Zone ID. Changes are sent first, and an empty group makes no
        // call.
        var changes = list.Where(v => !string.IsNullOrEmpty(v.Value)).Select(v => new MetadataChangeRequest { Name = v.Name, Value = v.Value }).ToList();
        var removals = list.Where(v => string.IsNullOrEmpty(v.Value)).Select(v => v.Name).ToList();
        if (changes.Any())
            await this.metadataWebClient.HandleAsync(new MetadataCommand<MetadataBulkChangeRequest>(identifier, new MetadataBulkChangeRequest { ChangeRequests = changes }), cancellationToken).ConfigureAwait(false);
        if (removals.Any())
            await this.metadataWebClient.HandleAsync(new MetadataCommand<MetadataBulkRemoveRequest>(identifier, new MetadataBulkRemoveRequest { Names = removals }), cancellationToken).ConfigureAwait(false);
    }

    private async Task<CustomerWithMetadataModel> RefreshAsync(string id, CancellationToken cancellationToken)
    {
        // The cache is refreshed before the customer with metadata is read back through the query
        // handler.
        await this.RefreshCacheAsync(id, cancellationToken).ConfigureAwait(false);
        return await this.customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = id }, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Asks the cached-aggregate handler to recache the customer with metadata for this id.
    /// </summary>
    private Task RefreshCacheAsync(string id, CancellationToken cancellationToken) =>
        this.cachedCustomerWithMetadataCommandHandler.HandleAsync(new CachedAggregateCommand<CachedCustomerWithMetadataIdentifier, CachedAggregateCacheRequest>(
            new CachedCustomerWithMetadataIdentifier(id), new CachedAggregateCacheRequest()), cancellationToken);

    /// <summary>The metadata fields of a customer, under the names CustomerMapper reads them by.</summary>
    private static IEnumerable<(string Name, string Value)> MetadataValues(CustomerMetadataModel metadata) =>
        new (string, string)[]
        {
            ("Gender", metadata.Gender?.ToString()),
            ("Date of Birth", Date(metadata.DateOfBirth)),
            ("Customer Type", metadata.Type?.ToString()),
            ("Compass Account ID", metadata.CompassAccountId),
            ("Pro Clinic ID", metadata.ProClinicId),
            ("Insights Account ID", metadata.InsightsAccountId),
            ("Link Account ID", metadata.LinkAccountId),
            ("Legacy NS Customer Internal ID", metadata.LegacyNetSuiteCustomerIds == null ? null : string.Join(",", metadata.LegacyNetSuiteCustomerIds)),
            ("NS Customer Internal ID", metadata.NetSuiteCustomerId),
            ("Time Zone ID", metadata.TimeZoneId),
            ("Prescription Issued By", metadata.PrescriptionIssuedBy),
            ("Phone Extension", metadata.PhoneExtension),
            ("Salesforce Partner ID", metadata.SalesforcePartnerId),
        }.Concat(MedicalCredentialValues(metadata.MedicalCredentials));

    /// <summary>A custom credential name is stored as "Other" with the name in "Credentials Other".</summary>
    private static (string Name, string Value)[] MedicalCredentialValues(CustomerMetadataMedicalCredentialsModel credentials) =>
        new[]
        {
            ("Credentials", credentials == null ? null : credentials.CustomName ? "Other" : credentials.Name),
            ("Credentials Other", credentials?.CustomName == true ? credentials.Name : null),
            ("Credentials Document Number", credentials?.DocumentNumber),
            ("Credentials Issued By", credentials?.IssuedBy),
            ("Credentials Issued Date", Date(credentials?.IssuedDate)),
        };

    /// <summary>
    /// Null gives null. Otherwise the date is written as a four-digit year, month and day joined by
    /// hyphens, and parts that form no real date throw from ConvertToDateTime.
    /// </summary>
    private static string Date(DateModel date) => date == null ? null : date.ConvertToDateTime().ToString("yyyy-MM-dd");

    /// <summary>
    /// Makes a shallow copy by reflection: each writable property of T takes the source property of
    /// the same name. Properties the source lacks keep their defaults, and a value of the wrong
    /// type makes SetValue throw ArgumentException.
    /// </summary>
    private static T Copy<T>(object source) where T : new()
    {
        var copy = new T();
        foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
        {
            var from = source.GetType().GetProperty(property.Name);
            // Source properties are looked up by name on the source's runtime type, so a derived
            // source can supply extra matches.
            if (from != null) property.SetValue(copy, from.GetValue(source));
        }

        return copy;
    }
}
