/*
 * Runs the import that links a local customer to a NetSuite customer record, either as a new
 * import or as a rerun of an existing one. Both entry points fetch the customer with its metadata,
 * persist the import aggregate (an insert for add, a lock check and update for rerun) and pass the
 * saved model to ProcessAsync. ProcessAsync settles on a NetSuite customer id by updating, reusing
 * or creating a remote customer, then stores that id on the import and on the customer. It ends by
 * applying a completed or an error request. Every aggregate change follows the same order: load by
 * id and ETag, apply, save through the repository, then recompute calculated properties on the
 * returned model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Queries;
using Bratalor.NetSuite2.Domain.Common.Models;
using Bratalor.NetSuite2.Domain.Customer;
using Bratalor.NetSuite2.Domain.Customer.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using NetSuiteCustomerCommands = Bratalor.NetSuite2.Domain.Customer.Commands;
using NetSuiteCustomerRequests = Bratalor.NetSuite2.Domain.Customer.Commands.Requests;
using NetSuiteCustomerModels = Bratalor.NetSuite2.Domain.Customer.Models;
using NetSuiteCustomerQueries = Bratalor.NetSuite2.Domain.Customer.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands
{
    /// <summary>
    /// All collaborators are injected and assigned once in the constructor; the handler keeps no
    /// per-command state in fields.
    /// </summary>
    public class CustomerNetSuiteImportCommandHandler : ICustomerNetSuiteImportCommandHandler
    {
        private readonly ICustomerNetSuiteImportRepository customerNetSuiteImportRepository;
        private readonly ICustomerNetSuiteImportQueryHandler customerNetSuiteImportQueryHandler;
        private readonly ICustomerQueryHandler customerQueryHandler;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly IPaymentProfileQueryHandler paymentProfileQueryHandler;
        /// <summary>
        /// One web client handles NetSuite get-by-id queries as well as create and change commands,
        /// through its HandleAsync overloads.
        /// </summary>
        private readonly ICustomerWebClient netSuiteCustomerWebClient;
        /// <summary>
        /// Converts the local shipping address into NetSuite address-book form for both the create
        /// and the update path.
        /// </summary>
        private readonly NetSuiteAddressConverter netSuiteAddressConverter;

        public CustomerNetSuiteImportCommandHandler(ICustomerNetSuiteImportRepository customerNetSuiteImportRepository, ICustomerNetSuiteImportQueryHandler customerNetSuiteImportQueryHandler, ICustomerQueryHandler customerQueryHandler, ICustomerCommandHandler customerCommandHandler, IPaymentProfileQueryHandler paymentProfileQueryHandler, ICustomerWebClient netSuiteCustomerWebClient, NetSuiteAddressConverter netSuiteAddressConverter)
        {
            this.customerNetSuiteImportRepository = customerNetSuiteImportRepository;
            this.customerNetSuiteImportQueryHandler = customerNetSuiteImportQueryHandler;
            this.customerQueryHandler = customerQueryHandler;
            this.customerCommandHandler = customerCommandHandler;
            this.paymentProfileQueryHandler = paymentProfileQueryHandler;
            this.netSuiteCustomerWebClient = netSuiteCustomerWebClient;
            this.netSuiteAddressConverter = netSuiteAddressConverter;
        }

        /// <summary>
        /// The import shares its id with the customer, since the same Identifier.Id is used to
        /// fetch the customer and to build the aggregate. Only Id is validated because a new insert
        /// has no ETag yet.
        /// </summary>
        public async Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportCommand<CustomerNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request is null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var customerWithMetadata = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id }, cancellationToken)
                .ConfigureAwait(false);

            // Stores on the new aggregate the customer's last-modified date as it stood when this
            // run fetched the customer.
            var aggregateRequest = new CustomerNetSuiteImportAddForAggregateRequest
            {
                CustomerLastModifiedDate = customerWithMetadata.Customer.AggregateInfo.LastModifiedDate
            };

            var aggregate = new CustomerNetSuiteImportAggregate(command.Identifier, aggregateRequest);

            // The creating user is recorded here. Later saves in ProcessAsync reuse the model's
            // LastModifiedByUserId, so they are attributed to this same user.
            var customerNetSuiteImport = await customerNetSuiteImportRepository.InsertAsync(aggregate, createdByUserId: command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            // Calculated properties are filled in on each model the repository returns, before
            // that model is used or returned.
            CustomerNetSuiteImportPropertyCalculator.AddProperties(customerNetSuiteImport);

            customerNetSuiteImport = await ProcessAsync(customerNetSuiteImport, customerWithMetadata, command.Request.BillingAddress, command.Request.Currency, cancellationToken).ConfigureAwait(false);

            return customerNetSuiteImport;
        }

        /// <summary>
        /// Unlike add, both ETag and Id are required, because an existing import is loaded rather
        /// than inserted.
        /// </summary>
        public async Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportCommand<CustomerNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request is null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var customerWithMetadata = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

            var customerNetSuiteImport = await customerNetSuiteImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Force skips the lock check entirely. Without it, ValidateLock throws while the
            // import is locked, and nothing is saved.
            if (!command.Request.Force)
            {
                ValidateLock(customerNetSuiteImport);
            }

            var aggregateRequest = new CustomerNetSuiteImportRerunForAggregateRequest
            {
                Force = command.Request.Force,
                CustomerLastModifiedDate = customerWithMetadata.Customer.AggregateInfo.LastModifiedDate
            };

            // ProcessAsync rejects any status other than Running, so the rerun goes on only if
            // applying this request leaves the aggregate in that state.
            customerNetSuiteImport.Aggregate.Apply(aggregateRequest);

            // Saved as modified by the user who issued this rerun; ProcessAsync then reuses that
            // user for its own saves.
            var customerNetSuiteImportModel = await customerNetSuiteImportRepository.UpdateAsync(customerNetSuiteImport, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            CustomerNetSuiteImportPropertyCalculator.AddProperties(customerNetSuiteImportModel);

            customerNetSuiteImportModel = await ProcessAsync(customerNetSuiteImportModel, customerWithMetadata, command.Request.BillingAddress, command.Request.Currency, cancellationToken).ConfigureAwait(false);

            return customerNetSuiteImportModel;
        }

        /// <summary>
        /// Returns the last saved model. Failures inside the try are recorded on the import, and
        /// the model is returned instead of the exception being thrown. The customer snapshot
        /// passed in is used throughout.
        /// </summary>
        private async Task<CustomerNetSuiteImportModel> ProcessAsync(CustomerNetSuiteImportModel model, CustomerWithMetadataModel customerWithMetadata, CustomerAddressBookAddressBookAddressModel billingAddress, string currency, CancellationToken cancellationToken = default)
        {
            // Reloads the aggregate by the saved model's id and ETag, so the status check sees the
            // aggregate as it was just stored.
            var customerNetSuiteImport = await customerNetSuiteImportRepository.LoadAsync(new CustomerNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

            // Only Running is accepted here, as the message text says.
            if (customerNetSuiteImport.Aggregate.Status != Common.Models.ProcessStatusEnum.Running)
            {
                // This check sits outside the try, so this exception reaches the caller rather
                // than being recorded as an import error.
                throw new InvalidOperationException("Status must be running to process");
            }

            try
            {
                // When the import already holds an id, the remote customer is updated with the
                // current details. The update reads the id from the customer's metadata, not from
                // the model.
                if (!string.IsNullOrEmpty(model.NetSuiteCustomerId))
                {
                    await UpdateNetSuiteCustomerAsync(customerWithMetadata, billingAddress, cancellationToken).ConfigureAwait(false);
                }

                var netSuiteCustomerId = model.NetSuiteCustomerId;

                // Without an id on the import, the id in the customer's metadata is reused only if
                // NetSuite still finds that customer. Otherwise the id stays empty, and a new
                // customer is created below.
                if (string.IsNullOrEmpty(netSuiteCustomerId))
                {
                    if (!string.IsNullOrEmpty(customerWithMetadata.Metadata?.NetSuiteCustomerId))
                    {
                        var isExists = await IsNetSuiteCustomerExists(customerWithMetadata.Metadata?.NetSuiteCustomerId, cancellationToken);
                        if(isExists) netSuiteCustomerId = customerWithMetadata.Metadata?.NetSuiteCustomerId;
                    }
                }

                // Example: the import has no id, and the metadata holds an id that NetSuite no
                // longer knows. IsNetSuiteCustomerExists returns false, and
                // CreateNetSuiteCustomerAsync returns a new id. That id differs from both the
                // import's id and the metadata's id, so both saves below run.
                if (string.IsNullOrEmpty(netSuiteCustomerId))
                {
                    netSuiteCustomerId = await CreateNetSuiteCustomerAsync(customerWithMetadata, billingAddress, currency, cancellationToken).ConfigureAwait(false);
                }

                // The id is saved on the import only when it changed. In the update path the id is
                // unchanged, so this step is skipped.
                if (netSuiteCustomerId != model.NetSuiteCustomerId)
                {
                    // Reloads by the model's current ETag just before applying, so the change
                    // builds on the latest stored version.
                    customerNetSuiteImport = await customerNetSuiteImportRepository.LoadAsync(new CustomerNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

                    var request = new CustomerNetSuiteImportSetNetSuiteCustomerIdRequest { NetSuiteCustomerId = netSuiteCustomerId };

                    customerNetSuiteImport.Aggregate.Apply(request);

                    model = await customerNetSuiteImportRepository.UpdateAsync(customerNetSuiteImport, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

                    CustomerNetSuiteImportPropertyCalculator.AddProperties(model);
                }

                // Also runs when the metadata is null: the null-conditional then yields null, and
                // any non-null id differs from it.
                if (netSuiteCustomerId != customerWithMetadata.Metadata?.NetSuiteCustomerId)
                {
                    var customerIdentifier = new CustomerIdentifier(customerWithMetadata.Customer.Id);
                    var customerRequest = new CustomerChangeNetSuiteCustomerIdRequest { NetSuiteCustomerId = netSuiteCustomerId };
                    var customerCommand = new CustomerCommand<CustomerChangeNetSuiteCustomerIdRequest>(customerIdentifier, customerRequest);
                    await customerCommandHandler.HandleAsync(customerCommand, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Uses the model's ETag, which is already the newer one if the id save above
                // succeeded before the failure.
                customerNetSuiteImport = await customerNetSuiteImportRepository.LoadAsync(new CustomerNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

                var error = new CustomerNetSuiteImportErrorRequest { Error = ExceptionToErrorConverter.Convert(ex, logMessage: true) };

                customerNetSuiteImport.Aggregate.Apply(error);

                model = await customerNetSuiteImportRepository.UpdateAsync(customerNetSuiteImport, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

                CustomerNetSuiteImportPropertyCalculator.AddProperties(model);

                return model;
            }

            // Reached only when the try finished without an exception; the import is then marked
            // completed and saved.
            customerNetSuiteImport = await customerNetSuiteImportRepository.LoadAsync(new CustomerNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

            customerNetSuiteImport.Aggregate.Apply(new CustomerNetSuiteImportCompletedRequest());

            model = await customerNetSuiteImportRepository.UpdateAsync(customerNetSuiteImport, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            CustomerNetSuiteImportPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Requires a non-empty NetSuite id in the customer's metadata. If it is missing, the
        /// validator's exception is caught by ProcessAsync and recorded as an import error.
        /// </summary>
        private async Task UpdateNetSuiteCustomerAsync(CustomerWithMetadataModel customerWithMetadata, CustomerAddressBookAddressBookAddressModel netSuiteBillingAddress, CancellationToken cancellationToken)
        {
            RequiredStringValidator.Validate(customerWithMetadata.Metadata.NetSuiteCustomerId, nameof(customerWithMetadata.Metadata.NetSuiteCustomerId));

            // Sub-resources are expanded so that the current address book comes back. Its entry
            // ids can then be reused when the default shipping and billing addresses are replaced.
            var netSuiteCustomer = await netSuiteCustomerWebClient.HandleAsync(new NetSuiteCustomerQueries.CustomerGetByIdQuery
            {
                Id = customerWithMetadata.Metadata.NetSuiteCustomerId, ExpandSubResources = true
            }, cancellationToken).ConfigureAwait(false);

            var netSuiteShippingAddress = await netSuiteAddressConverter.GetCustomerAddressBookAddressAsync(customerWithMetadata.Customer.ShippingAddress).ConfigureAwait(false);

            // Unlike creation, the change request sends no currency and an empty subsidiary
            // resource.
            var customerRequest = new NetSuiteCustomerRequests.CustomerChangeRequest
            {
                Customer = new NetSuiteCustomerModels.CustomerModel
                {
                    Custentity_chargify_cust_id = customerWithMetadata.Customer.Id,
                    IsPerson = true,
                    FirstName = customerWithMetadata.Customer.Name.FirstName,
                    LastName = customerWithMetadata.Customer.Name.LastName,
                    Email = customerWithMetadata.Customer.Email,
                    Phone = customerWithMetadata.Customer.Phone,
                    AddressBook = GetNetSuiteAddressBook(netSuiteShippingAddress, netSuiteBillingAddress, netSuiteCustomer),
                    Subsidiary = new NsResourceModel()
                }
            };

            // The company name is sent only when it is non-empty; otherwise the field stays unset
            // in the request.
            if (!string.IsNullOrEmpty(customerWithMetadata.Customer.Company))
            {
                customerRequest.Customer.CompanyName = customerWithMetadata.Customer.Company;
            }

            // Targets the id of the record that was just fetched.
            var customerCommand = new NetSuiteCustomerCommands.CustomerCommand<NetSuiteCustomerRequests.CustomerChangeRequest>(new NetSuiteCustomerCommands.CustomerIdentifier(netSuiteCustomer.Id), customerRequest);

            await netSuiteCustomerWebClient.HandleAsync(customerCommand, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Creates the remote customer and returns the id that NetSuite assigned to it.
        /// </summary>
        private async Task<string> CreateNetSuiteCustomerAsync(CustomerWithMetadataModel customerWithMetadata, CustomerAddressBookAddressBookAddressModel netSuiteBillingAddress, string currency, CancellationToken cancellationToken)
        {
            var netSuiteShippingAddress = await netSuiteAddressConverter.GetCustomerAddressBookAddressAsync(customerWithMetadata.Customer.ShippingAddress).ConfigureAwait(false);

            // The currency comes from GetNetSuiteCurrency, so a null currency sends none, and any
            // value other than USD or EUR throws before the request is sent. No existing address
            // book is passed, so the address entries carry no InternalId.
            var customerRequest = new NetSuiteCustomerRequests.CustomerCreateRequest
            {
                Customer = new NetSuiteCustomerModels.CustomerModel
                {
                    Custentity_chargify_cust_id = customerWithMetadata.Customer.Id,
                    IsPerson = true,
                    FirstName = customerWithMetadata.Customer.Name.FirstName,
                    LastName = customerWithMetadata.Customer.Name.LastName,
                    Email = customerWithMetadata.Customer.Email,
                    Phone = customerWithMetadata.Customer.Phone,
                    AddressBook = GetNetSuiteAddressBook(netSuiteShippingAddress, netSuiteBillingAddress),
                    Subsidiary = new NsResourceModel {Id = "1"},
                    Currency = GetNetSuiteCurrency(currency)
                }
            };

            if (!string.IsNullOrEmpty(customerWithMetadata.Customer.Company))
            {
                customerRequest.Customer.CompanyName = customerWithMetadata.Customer.Company;
            }

            // The list always holds the two resource ids that GetNetSuiteCurrency maps USD and EUR
            // to, whichever currency was chosen.
            customerRequest.Customer.CurrencyList = new List<CustomerCurrencyListElementModel>
                                                    {
                                                        new CustomerCurrencyListElementModel { Currency = new NsResourceModel { Id = "1" } },
                                                        new CustomerCurrencyListElementModel { Currency = new NsResourceModel { Id = "4" } }
                                                    };

            // Uses an empty identifier because the record does not exist yet.
            var customerCommand = new NetSuiteCustomerCommands.CustomerCommand<NetSuiteCustomerRequests.CustomerCreateRequest>(new NetSuiteCustomerCommands.CustomerIdentifier(), customerRequest);

            var netsuiteCustomer = await netSuiteCustomerWebClient.HandleAsync(customerCommand, cancellationToken).ConfigureAwait(false);

            return netsuiteCustomer.Id;
        }

        /// <summary>
        /// Only a not-found error counts as a missing customer. Any other failure propagates to
        /// ProcessAsync and is recorded as an import error.
        /// </summary>
        private async Task<bool> IsNetSuiteCustomerExists(string customerId, CancellationToken cancellationToken = default)
        {
            try
            {
                await netSuiteCustomerWebClient.HandleAsync(new NetSuiteCustomerQueries.CustomerGetByIdQuery { Id = customerId }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds at most two entries, shipping first and then billing, each flagged as the default
        /// for its role. When an existing customer is given, each entry takes the InternalId of
        /// that customer's current default entry for the role, so the update targets that entry.
        /// Example: only a billing address and no customer gives one entry with DefaultBilling true
        /// and a null InternalId.
        /// </summary>
        private static List<CustomerAddressBookElementModel> GetNetSuiteAddressBook(CustomerAddressBookAddressBookAddressModel netSuiteShippingAddress, CustomerAddressBookAddressBookAddressModel netSuiteBillingAddress, NetSuiteCustomerModels.CustomerModel netSuiteCustomer = null)
        {
            var addresses = new List<CustomerAddressBookElementModel>();

            if (netSuiteShippingAddress is not null)
            {
                addresses.Add(new CustomerAddressBookElementModel
                {
                    InternalId = netSuiteCustomer?.AddressBook?.FirstOrDefault(a => a.DefaultShipping)?.InternalId,
                    DefaultShipping = true,
                    AddressBookAddress = netSuiteShippingAddress
                });
            }

            if (netSuiteBillingAddress is not null)
            {
                addresses.Add(new CustomerAddressBookElementModel
                {
                    InternalId = netSuiteCustomer?.AddressBook?.FirstOrDefault(a => a.DefaultBilling)?.InternalId,
                    DefaultBilling = true,
                    AddressBookAddress = netSuiteBillingAddress
                });
            }

            // Returns null, not an empty list, when both addresses are null.
            return addresses.Count == 0 ? null : addresses;
        }

        /// <summary>
        /// Matches exactly and case-sensitively. "USD" gives id "1" and "EUR" gives id "4", while
        /// null gives null. Any other value, such as "usd" or "GBP", throws
        /// ObjectNotFoundException.
        /// </summary>
        private NsResourceModel GetNetSuiteCurrency(string currency)
        {
            if (currency is null)
            {
                return null;
            }
            
            if (currency == "USD")
            {
                return new NsResourceModel{Id = "1"};
            }

            if (currency == "EUR")
            {
                return new NsResourceModel{Id = "4"};
            }
    
            throw new ObjectNotFoundException("NetSuite Currency not found with currency " + currency);
        }

        /// <summary>
        /// The lock state is computed from the import's status, its last-modified time and the
        /// current UTC time; a locked import throws.
        /// </summary>
        private void ValidateLock(AggregateWithMetadata<CustomerNetSuiteImportAggregate> aggregateWithMetadata)
        {
            var locked = CustomerNetSuiteImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status, aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow);

            if (locked)
            {
                throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
            }
        }

        /// <summary>
        /// Converts the command to a plain rerun with the same id, ETag, currency, force flag and
        /// user, but with no billing address. The address book sent to NetSuite then carries only
        /// the shipping address, or none at all.
        /// </summary>
        public async Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportCommand<CustomerNetSuiteImportRerunForUserRequest> command, CancellationToken cancellationToken = default)
        {
            var updatedCommand = new CustomerNetSuiteImportCommand<CustomerNetSuiteImportRerunRequest>(new CustomerNetSuiteImportIdentifier
                                                                                                        {
                                                                                                            ETag = command.Identifier.ETag,
                                                                                                            Id = command.Identifier.Id
                                                                                                        },
                                                                                                  new CustomerNetSuiteImportRerunRequest
                                                                                                  {
                                                                                                      Currency = command.Request.Currency,
                                                                                                      Force = command.Request.Force,
                                                                                                      BillingAddress = null
                                                                                                  },
                                                                                                  command.CreatedByUserId);

            return await HandleAsync(updatedCommand).ConfigureAwait(false);
        }
    }
}
