/*
 * Runs an import that links a customer to a clinic in the Pro service. The add handler inserts a
 * new import record. The rerun handler reloads an existing one, checks its lock unless forced, and
 * reapplies it. Both handlers then pass the customer they read earlier to ProcessAsync.
 * ProcessAsync requires the stored import to be Running. It makes sure the customer has a user,
 * creates or updates the clinic, ensures the library file and the contact-info file, and saves the
 * clinic id. An exception inside that work is saved on the import as an error instead of being
 * thrown; otherwise the import is marked completed.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Extensions;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerProImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.User.Commands;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Pro.WebClient.Domain.Clinic;
using Bratalor.Pro.WebClient.Domain.Clinic.Commands;
using Bratalor.Pro.WebClient.Domain.Clinic.Commands.Requests;
using Bratalor.Pro.WebClient.Domain.Clinic.Models;
using Bratalor.Pro.WebClient.Domain.Clinic.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands
{
    public class CustomerProImportCommandHandler : ICustomerProImportCommandHandler
    {
        /// <summary>
        /// Every write to an import goes through InsertAsync or UpdateAsync, and each returned
        /// model is then passed to AddProperties.
        /// </summary>
        private readonly ICustomerProImportRepository customerProImportRepository;
        private readonly ICustomerProImportQueryHandler customerProImportQueryHandler;
        /// <summary>
        /// Used to read, create and rename clinics and to set a clinic's primary library and owner
        /// contact info.
        /// </summary>
        private readonly IClinicWebClient proClinicWebClient;
        private readonly IUserQueryHandler userQueryHandler;
        private readonly IUserCommandHandler userCommandHandler;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly ICustomerQueryHandler customerQueryHandler;
        /// <summary>
        /// Writes the clinic's main library file, whose returned version is stored on the clinic,
        /// and the clinic's contact-info file.
        /// </summary>
        private readonly IProClinicFileRepository proClinicFileRepository;

        public CustomerProImportCommandHandler(
            ICustomerProImportRepository customerProImportRepository,
            ICustomerProImportQueryHandler customerProImportQueryHandler,
            IClinicWebClient proClinicWebClient,
            IUserQueryHandler userQueryHandler,
            IUserCommandHandler userCommandHandler,
            ICustomerCommandHandler customerCommandHandler,
            ICustomerQueryHandler customerQueryHandler,
            IProClinicFileRepository proClinicFileRepository)
        {
            this.customerProImportRepository = customerProImportRepository;
            this.customerProImportQueryHandler = customerProImportQueryHandler;
            this.proClinicWebClient = proClinicWebClient;
            this.userQueryHandler = userQueryHandler;
            this.userCommandHandler = userCommandHandler;
            this.customerCommandHandler = customerCommandHandler;
            this.customerQueryHandler = customerQueryHandler;
            this.proClinicFileRepository = proClinicFileRepository;
        }

        /// <summary>
        /// Starts a new import. The customer is read first so that its last-modified date goes into
        /// the new aggregate, and the same customer object is later changed and reused by
        /// ProcessAsync.
        /// </summary>
        public async Task<CustomerProImportModel> HandleAsync(
            CustomerProImportCommand<CustomerProImportAddRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Only Id is checked because this path inserts a new record; the rerun path, which
            // updates an existing record, also requires an ETag.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            // Identifier.Id names both the customer to read and the import record, so the import
            // is stored under the customer's id.
            var customerWithMetadata = await customerQueryHandler.HandleAsync(
                new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id },
                cancellationToken).ConfigureAwait(false);

            var aggregate = new CustomerProImportAggregate(command.Identifier,
                new CustomerProImportAddForAggregateRequest()
                {
                    CustomerLastModifiedDate = customerWithMetadata.Customer.AggregateInfo.LastModifiedDate,
                });

            CustomerProImportModel model = await customerProImportRepository.InsertAsync(
                aggregate,
                command.CreatedByUserId,
                cancellationToken: cancellationToken).ConfigureAwait(false);

            // ProcessAsync reloads the record by this model's Id and ETag and saves later changes
            // under its LastModifiedByUserId.
            CustomerProImportPropertyCalculator.AddProperties(model);

            model = await ProcessAsync(model, customerWithMetadata, cancellationToken)
                .ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Reruns an existing import. The ETag in the identifier is required and is used to load
        /// that stored version.
        /// </summary>
        public async Task<CustomerProImportModel> HandleAsync(
            CustomerProImportCommand<CustomerProImportRerunRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var customerWithMetadata = await customerQueryHandler.HandleAsync(
                new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id },
                cancellationToken).ConfigureAwait(false);

            AggregateWithMetadata<CustomerProImportAggregate> aggregateWithMetadata = await
                customerProImportRepository.LoadAsync(command.Identifier,
                cancellationToken).ConfigureAwait(false);

            // Force skips the lock check, so a rerun can start even while the import is still
            // Running and was modified within the last ten minutes.
            if (!command.Request.Force)
            {
                ValidateLock(aggregateWithMetadata);
            }

            // Refreshes the customer's last-modified date from the read above.
            var request = new CustomerProImportRerunForAggregateRequest()
            {
                CustomerLastModifiedDate = customerWithMetadata.Customer.AggregateInfo.LastModifiedDate,
                Force = command.Request.Force,
            };

            // ProcessAsync throws unless the aggregate is Running once this apply has been saved.
            aggregateWithMetadata.Aggregate.Apply(request);

            CustomerProImportModel model = await customerProImportRepository.UpdateAsync(
                aggregateWithMetadata,
                command.CreatedByUserId,
                cancellationToken: cancellationToken).ConfigureAwait(false);

            CustomerProImportPropertyCalculator.AddProperties(model);

            model = await ProcessAsync(model, customerWithMetadata, cancellationToken)
                .ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Reloads the record that was just saved, using the model's Id and ETag. Exceptions thrown
        /// by this load or by the status check below are not caught and reach the caller.
        /// </summary>
        private async Task<CustomerProImportModel> ProcessAsync(CustomerProImportModel model,
            CustomerWithMetadataModel customerWithMetadata,
            CancellationToken cancellationToken = default)
        {
            AggregateWithMetadata<CustomerProImportAggregate> aggregateWithMetadata =
                await customerProImportRepository.LoadAsync(
                new CustomerProImportIdentifier(model.Id, model.ETag),
                    cancellationToken).ConfigureAwait(false);

            if (aggregateWithMetadata.Aggregate.Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Status must be running to process");
            }

            // From here on, any exception is saved on the import instead of being thrown to the
            // caller.
            try
            {
                // Must run before the clinic steps. It replaces customerWithMetadata.Customer with
                // the saved customer, and CreateProClinicAsync uses that customer's UserId as the
                // clinic admin.
                await AddUserToCustomerIfNeededAsync(customerWithMetadata, cancellationToken).ConfigureAwait(false);

                // An empty ProClinicId means no clinic is linked yet, so one is created; otherwise
                // the linked clinic is updated to match the customer.
                if (string.IsNullOrEmpty(customerWithMetadata.Metadata.ProClinicId))
                {
                    await CreateProClinicAsync(customerWithMetadata, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await UpdateProClinicAsync(customerWithMetadata, cancellationToken).ConfigureAwait(false);
                }

                // The id is read after the branch because CreateProClinicAsync writes the new id
                // into this shared metadata.
                aggregateWithMetadata.Aggregate.Apply(new CustomerProImportSetProClinicIdRequest()
                {
                    ProClinicId = customerWithMetadata.Metadata.ProClinicId,
                });

                model = await customerProImportRepository.UpdateAsync(
                    aggregateWithMetadata,
                    model.AggregateInfo.LastModifiedByUserId,
                    cancellationToken: cancellationToken).ConfigureAwait(false);

                CustomerProImportPropertyCalculator.AddProperties(model);
                // Reloads the record with the ETag just returned, so the final completed update
                // applies to the latest stored version.
                aggregateWithMetadata = await customerProImportRepository.LoadAsync(
                    new CustomerProImportIdentifier(model.Id, model.ETag),
                    cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // The failure is saved as an ErrorModel and the method returns without the
                // completed step; the exception is not thrown again.
                aggregateWithMetadata.Aggregate.Apply(new CustomerProImportErrorRequest()
                {
                    Error = ExceptionToErrorConverter.Convert(exception, true),
                });

                model = await customerProImportRepository.UpdateAsync(
                    aggregateWithMetadata,
                    model.AggregateInfo.LastModifiedByUserId,
                    cancellationToken: cancellationToken).ConfigureAwait(false);

                CustomerProImportPropertyCalculator.AddProperties(model);
                return model;
            }

            // Reached only when every step in the try block succeeded.
            aggregateWithMetadata.Aggregate.Apply(new CustomerProImportCompletedRequest());

            model = await customerProImportRepository.UpdateAsync(
                aggregateWithMetadata,
                model.AggregateInfo.LastModifiedByUserId,
                cancellationToken: cancellationToken).ConfigureAwait(false);

            CustomerProImportPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Renames the clinic only when its name differs, then ensures the library file and
        /// rewrites the owner contact info.
        /// </summary>
        private async Task UpdateProClinicAsync(CustomerWithMetadataModel customerWithMetadata,
            CancellationToken cancellationToken)
        {
            RequiredStringValidator.Validate(customerWithMetadata.Metadata.ProClinicId, nameof(customerWithMetadata.Metadata.ProClinicId));

            var changeNameRequest = new ChangeClinicNameRequest()
            {
                Name = GetClinicName(customerWithMetadata.Customer.Name),
            };

            ClinicResponse proClinic = await proClinicWebClient.HandleAsync(
                new ClinicGetByIdQuery
                {
                    Id = customerWithMetadata.Metadata.ProClinicId,
                },
                cancellationToken).ConfigureAwait(false);

            // The comparison is exact and case-sensitive, so "Ann Lee" against "ann lee" still
            // causes a rename.
            if (proClinic.Name != changeNameRequest.Name)
            {
                await proClinicWebClient.HandleAsync(new ClinicCommand<ChangeClinicNameRequest>(new ClinicIdentifier()
                {
                    Id = proClinic.Id,
                },
                    changeNameRequest),
                    cancellationToken).ConfigureAwait(false);
            }

            await AddProClinicMainLibraryFileIfNeededAsync(proClinic.Id, cancellationToken).ConfigureAwait(false);
            await AddOrUpdateCustomerContactInfoFileAsync(proClinic.Id, customerWithMetadata.Customer, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Creates the clinic with the customer's user as admin. The returned id is then saved on
        /// the customer record and also written into the in-memory metadata.
        /// </summary>
        private async Task CreateProClinicAsync(CustomerWithMetadataModel customerWithMetadata,
            CancellationToken cancellationToken)
        {
            // For a customer with id "c42", Owner becomes "centralcustomerid.c42".
            var createProClinicRequest = new CreateClinicRequest()
            {
                Name = GetClinicName(customerWithMetadata.Customer.Name),
                Admin = customerWithMetadata.Customer.UserId,
                Owner = "centralcustomerid." + customerWithMetadata.Customer.Id,
            };

            var proClinicId = await proClinicWebClient.HandleAsync(new ClinicCommand<CreateClinicRequest>(new ClinicIdentifier(),
                createProClinicRequest),
                cancellationToken).ConfigureAwait(false);

            await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeProClinicIdRequest>(new CustomerIdentifier()
            {
                Id = customerWithMetadata.Customer.Id,
            },
                new CustomerChangeProClinicIdRequest()
                {
                    ProClinicId = proClinicId!,
                }),
                cancellationToken).ConfigureAwait(false);

            // ProcessAsync reads the id from this shared object after this method returns, so the
            // new id must be set here as well as in the saved customer.
            customerWithMetadata.Metadata.ProClinicId = proClinicId!;
            await AddProClinicMainLibraryFileIfNeededAsync(proClinicId!, cancellationToken).ConfigureAwait(false);
            await AddOrUpdateCustomerContactInfoFileAsync(proClinicId!, customerWithMetadata.Customer, cancellationToken).ConfigureAwait(false);
        }

        private string GetClinicName(PersonNameSummaryModel name)
        {
            return GetClinicName(name.FirstName!, name.LastName!);
        }

        /// <summary>
        /// Trim removes the extra space when one part is empty: a null first name with last name
        /// "Lee" becomes " Lee" and then "Lee".
        /// </summary>
        private string GetClinicName(string firstName, string lastName)
        {
            return (firstName + " " + lastName).Trim();
        }

        /// <summary>
        /// Leaves a customer that already has a UserId unchanged. Otherwise it picks a user in this
        /// order: the linked clinic's admin, then a user found by the customer's email, then a
        /// newly created user. The chosen user's id is saved on the customer.
        /// </summary>
        private async Task AddUserToCustomerIfNeededAsync(CustomerWithMetadataModel customerWithMetadata,
            CancellationToken cancellationToken = default)
        {
            if (!string.IsNullOrEmpty(customerWithMetadata.Customer.UserId))
            {
                return;
            }

            UserModel? user = null;

            if (!string.IsNullOrEmpty(customerWithMetadata.Metadata.ProClinicId))
            {
                ClinicResponse clinic = await proClinicWebClient.HandleAsync(
                    new ClinicGetByIdQuery
                    {
                        Id = customerWithMetadata.Metadata.ProClinicId,
                    },
                    cancellationToken).ConfigureAwait(false);

                // An empty Admin, or a customer with no linked clinic, moves on to the email
                // lookup below. An admin id that cannot be found is not caught here.
                if (!string.IsNullOrEmpty(clinic.Admin))
                {
                    user = await userQueryHandler.HandleAsync(new UserGetByIdQuery
                    {
                        Id = clinic.Admin,
                    }, cancellationToken).ConfigureAwait(false);
                }
            }

            // Still can't find the user, let's look for someone matching the Customer Email
            if (user == null)
            {
                // Only ObjectNotFoundException leads to creating a user; any other failure reaches
                // ProcessAsync's error handling.
                try
                {
                    user = await userQueryHandler.HandleAsync(new UserGetByEmailQuery
                    {
                        Email = customerWithMetadata.Customer.Email.ToLowerInvariant(),
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // The new user is created with the email exactly as stored on the customer,
                    // while the lookup above used its lower-case form.
                    user = await userCommandHandler.HandleAsync(
                        new UserCommand<UserCreateExtendedRequest>(new UserIdentifier(),
                            new UserCreateExtendedRequest()
                            {
                                Request = new UserCreateRequest()
                                {
                                    Email = customerWithMetadata.Customer.Email!,
                                },
                                ContactInfo = new Central.Cloud.Domain.User.Commands.Request.UserChangeContactInfoRequest()
                                {
                                    GivenName = customerWithMetadata.Customer.Name.FirstName,
                                    FamilyName = customerWithMetadata.Customer.Name.LastName,
                                    Phone = customerWithMetadata.Customer.Phone,
                                },
                            }),
                        cancellationToken).ConfigureAwait(false);
                }
            }

            // The customer returned by this save replaces the in-memory one, so later steps see
            // its new UserId.
            customerWithMetadata.Customer = await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeUserIdRequest>(new CustomerIdentifier(customerWithMetadata.Customer.Id),
                new CustomerChangeUserIdRequest()
                {
                    UserId = user!.Id,
                }),
                cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the stored LastModifiedDate and the current UTC time. For example, an import that
        /// is Running and was last modified at 12:00 throws at 12:05 and goes ahead at 12:11. A
        /// status other than Running never throws.
        /// </summary>
        private void ValidateLock(AggregateWithMetadata<CustomerProImportAggregate> aggregateWithMetadata)
        {
            bool locked = CustomerProImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status,
                aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow);
            if (locked)
            {
                throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
            }
        }

        private async Task AddProClinicMainLibraryFileIfNeededAsync(string proClinicId, CancellationToken cancellationToken)
        {
            // Reads the clinic fresh, because it may have just been created or renamed.
            var clinic = await proClinicWebClient.HandleAsync(
                new ClinicGetByIdQuery { Id = proClinicId }, cancellationToken).ConfigureAwait(false);

            // A missing primary library, or one with no file version, means the main library file
            // is added below.
            if (clinic.PrimaryLibrary?.FileVersion != null)
            {
                return; // The clinic already has a primary library file version.
            }

            var fileVersion = await proClinicFileRepository.AddMainLibraryFileAsync(proClinicId)
                .ConfigureAwait(false);

            // Passes the clinic's LastModifiedDate from the read above along with the change.
            var request = new ChangeClinicPrimaryLibraryRequest()
            {
                LastModifiedDate = clinic.EntityActivity.LastModifiedDate,
                PrimaryLibrary = new Pro.WebClient.Domain.Common.BlobMetadataDto()
                {
                    FileVersion = fileVersion,
                    Properties = null,
                },
            };

            await proClinicWebClient.HandleAsync(
                new ClinicCommand<ChangeClinicPrimaryLibraryRequest>(new ClinicIdentifier(proClinicId), request), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the owner contact info to the clinic, then writes the same values as a
        /// contact-info file.
        /// </summary>
        private async Task AddOrUpdateCustomerContactInfoFileAsync(string proClinicId, CustomerModel customer, CancellationToken cancellationToken)
        {
            var customerContactInfo = GetClinicOwnerContactInfo(customer);

            var request = new ChangeClinicOwnerContactInfoRequest()
            {
                OwnerContactInfo = customerContactInfo,
            };

            await proClinicWebClient.HandleAsync(
                new ClinicCommand<ChangeClinicOwnerContactInfoRequest>(new ClinicIdentifier(proClinicId), request),
                cancellationToken).ConfigureAwait(false);

            // Website is always empty. The state field takes Province, which GetContactInfo fills
            // from the address Subdivision.
            var contactInfo = new CustomerContactInfoModel()
            {
                CompanyName = customerContactInfo?.CompanyName,
                Email = customerContactInfo?.ContactInfo?.Email,
                Fax = customerContactInfo?.ContactInfo?.Fax,
                OfficePhone = customerContactInfo?.ContactInfo?.Phone1,
                Website = "",
                ShippingAddressLine1 = customerContactInfo?.ContactInfo?.ShippingAddress?.Line1,
                ShippingAddressLine2 = customerContactInfo?.ContactInfo?.ShippingAddress?.Line2,
                ShippingAddressCity = customerContactInfo?.ContactInfo?.ShippingAddress?.City,
                ShippingAddressState = customerContactInfo?.ContactInfo?.ShippingAddress?.Province,
                ShippingAddressCountry = customerContactInfo?.ContactInfo?.ShippingAddress?.Country,
                ShippingAddressPostalCode = customerContactInfo?.ContactInfo?.ShippingAddress?.PostalCode,
            };

            await proClinicFileRepository.AddOrUpdateContactInfoFileAsync(
                proClinicId, contactInfo).ConfigureAwait(false);
        }

        /// <summary>
        /// CompanyName falls back to "First Last" when Company is empty. Unlike GetClinicName it
        /// does not trim, so a missing first name gives " Lee".
        /// </summary>
        private Pro.WebClient.Domain.Owner.OwnerContactInfoDto GetClinicOwnerContactInfo(CustomerModel customer)
        {
            return new Bratalor.Pro.WebClient.Domain.Owner.OwnerContactInfoDto()
            {
                CompanyName = string.IsNullOrEmpty(customer.Company)
                    ? customer.Name.FirstName + " " + customer.Name.LastName
                    : customer.Company,
                PrimaryContact = new Bratalor.Pro.WebClient.Domain.Common.PersonNameDto()
                {
                    FirstName = customer.Name.FirstName,
                    LastName = customer.Name.LastName,
                },
                ContactInfo = GetContactInfo(customer),
            };
        }

        /// <summary>
        /// The shipping address is null when the customer has none, and the billing address is
        /// always null. An empty phone is replaced by a fixed placeholder number.
        /// </summary>
        private Pro.WebClient.Domain.Common.ContactInfoDto GetContactInfo(CustomerModel customer)
        {
            var contactInfo = new Bratalor.Pro.WebClient.Domain.Common.ContactInfoDto
            {
                ShippingAddress = customer.ShippingAddress == null
                    ? null
                    : new Bratalor.Pro.WebClient.Domain.Common.AddressDto()
                    {
                        Line1 = customer.ShippingAddress.Line1,
                        Line2 = customer.ShippingAddress.Line2,
                        City = customer.ShippingAddress.City,
                        Country = customer.ShippingAddress.Country,
                        PostalCode = customer.ShippingAddress.PostalCode,
                        Province = customer.ShippingAddress.Subdivision,
                    },
                BillingAddress = null,
                Email = customer.Email,
                Phone1 = string.IsNullOrEmpty(customer.Phone) ? "555-555-5555" : customer.Phone,
            };

            return contactInfo;
        }
    }
}
