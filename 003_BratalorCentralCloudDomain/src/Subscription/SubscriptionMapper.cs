/*
 * Turns subscriptions fetched from Chargify into the domain's own subscription models. It can also
 * enrich a single subscription with metadata, license records, add-ons, a renewal preview and
 * referral data. MapAllAsync and MapWithDetailsAsync both go through MapAsync. MapAsync resolves
 * the software product from the Chargify product handle and returns null when the product cannot
 * be resolved, so callers drop that subscription. MapWithDetailsAsync then reads subscription and
 * customer metadata, and the product's system id decides which license or account lookup runs.
 * Amounts arrive in cents and are divided by 100 into decimals throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Address.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.ProLicense;
using Bratalor.Central.Cloud.Domain.ProLicense.Models;
using Bratalor.Central.Cloud.Domain.ProLicense.Queries;
using Bratalor.Central.Cloud.Domain.SoftwareProduct;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.CompassLicense;
using Bratalor.Central.Cloud.Domain.CompassLicense.Models;
using Bratalor.Central.Cloud.Domain.CompassLicense.Queries;
using Bratalor.Chargify.Domain.Metadata.Models;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Commands;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;
using Bratalor.Chargify.Domain.Subscription.Models;
using Bratalor.Chargify.Domain.Subscription.Queries;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.WebClient.Domain.Account;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Queries;
using SubscriptionModel = Bratalor.Central.Cloud.Domain.Subscription.Models.SubscriptionModel;

namespace Bratalor.Central.Cloud.Domain.Subscription
{
    /// <summary>
    /// Keeps no mutable state of its own; each field is a readonly collaborator set once in the
    /// constructor, so one instance can map many subscriptions one after another.
    /// </summary>
    public class SubscriptionMapper
    {
        private readonly IPhoneValidator phoneValidator;
        private readonly CustomerMapper customerMapper;
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        private readonly IProLicenseQueryHandler proLicenseQueryHandler;
        private readonly ICompassLicenseQueryHandler compassLicenseQueryHandler;
        private readonly CreditCardSummaryMapper creditCardSummaryMapper;
        private readonly ISubscriptionWebClient subscriptionWebClient;
        private readonly IAccountWebClient lucidAccountWebClient;
        private readonly IReferralBonusQueryHandler referralBonusQueryHandler;
        /// <summary>
        /// Shared by GetMetadataAsync and MapWithDetailsAsync for every metadata lookup by key, and
        /// by the Get helpers below that turn metadata entries into typed fields.
        /// </summary>
        private readonly MetadataReader metadataReader;
        private readonly StreetAddressValidator streetAddressValidator;

        public SubscriptionMapper(MetadataReader metadataReader, StreetAddressValidator streetAddressValidator, IPhoneValidator phoneValidator, CustomerMapper customerMapper, ISoftwareProductQueryHandler softwareProductQueryHandler, IProLicenseQueryHandler proLicenseQueryHandler, ICompassLicenseQueryHandler compassLicenseQueryHandler, CreditCardSummaryMapper creditCardSummaryMapper, ISubscriptionWebClient subscriptionWebClient, IAccountWebClient lucidAccountWebClient, IReferralBonusQueryHandler referralBonusQueryHandler)
        {
            this.metadataReader = metadataReader;
            this.streetAddressValidator = streetAddressValidator;
            this.phoneValidator = phoneValidator;
            this.customerMapper = customerMapper;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.proLicenseQueryHandler = proLicenseQueryHandler;
            this.compassLicenseQueryHandler = compassLicenseQueryHandler;
            this.creditCardSummaryMapper = creditCardSummaryMapper;
            this.subscriptionWebClient = subscriptionWebClient;
            this.lucidAccountWebClient = lucidAccountWebClient;
            this.referralBonusQueryHandler = referralBonusQueryHandler;
        }

        /// <summary>
        /// Maps the subscriptions in input order, awaiting each one before starting the next, and
        /// keeps only non-null results. Subscriptions with an unrecognised product handle or a
        /// product that is no longer found are therefore left out. A null or empty input gives an
        /// empty list, not null. An exception from MapAsync stops the whole batch, for example an
        /// unmatched price point in GetFrequency.
        /// </summary>
        public async Task<IEnumerable<SubscriptionModel>> MapAllAsync(IEnumerable<Chargify.Domain.Subscription.Models.SubscriptionModel> chargifySubscriptions)
        {
            if ((chargifySubscriptions == null) || !chargifySubscriptions.Any())
            {
                return new List<SubscriptionModel>();
            }

            var mappedModels = new List<SubscriptionModel>();

            foreach (var chargifySubscription in chargifySubscriptions)
            {
                var mappedModel = await MapAsync(chargifySubscription).ConfigureAwait(false);
                if (mappedModel != null)
                {
                    mappedModels.Add(mappedModel);
                }
            }
            return mappedModels;
        }

        public async Task<SubscriptionModel> MapAsync(Chargify.Domain.Subscription.Models.SubscriptionModel chargifySubscription)
        {
            // The customer is mapped before the product check, so this call runs, and can throw,
            // even for subscriptions that are later skipped with a null result.
            var customer = await customerMapper.MapAsync(chargifySubscription.Customer).ConfigureAwait(false);
            SoftwareProductModel softwareProduct;

            // Only the handle parsing and the product lookup sit inside this try; a not-found
            // error thrown later in this method, such as from GetFrequency, is not turned into
            // null.
            try
            {
                // A handle that is empty or lacks the pro_ prefix yields null, and the
                // subscription is skipped rather than mapped without a product.
                var softwareProductId = GetSoftwareProductIdFromProductHandle(chargifySubscription.Product.Handle);
                if (softwareProductId == null)
                {
                    return null;
                }
                softwareProduct = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdFromCacheQuery { Id = softwareProductId }).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                //This can happen with software products that are no longer valid.  For example, the NetSuite Sandbox "pro_6-l" subscription mapped to
                //our software prouduct title "Pro 6 Medical Large".  We no longer have "Pro 6 Medical Large", so we don't want to do anything with
                //those subs.
                return null;
            }

            var creditCard = await creditCardSummaryMapper.MapAsync(chargifySubscription.CreditCard).ConfigureAwait(false);

            // Money fields are cents divided by 100M, so a ProductPriceInCents of 4999 becomes a
            // Price of 49.99. CreatedDate prefers ActivatedAt and falls back to CreatedAt when
            // there is no activation time. A missing CancelAtEndOfPeriod is read as false.
            // GetFrequency runs while this object is built and throws when the price point matches
            // neither the monthly nor the yearly one.
            SubscriptionModel model = new()
            {
                Id = chargifySubscription.Id.ToString(),
                AggregateInfo = new AggregateInfoModel
                {
                    CreatedDate = chargifySubscription.ActivatedAt ?? chargifySubscription.CreatedAt,
                    LastModifiedDate = chargifySubscription.UpdatedAt
                },
                Customer = customer,
                SoftwareProduct = softwareProduct == null ? null : new SubscriptionSoftwareProductModel
                {
                    Id = softwareProduct.Id,
                    Name = softwareProduct.Name,
                    ChargifyProductId = chargifySubscription.Product.Id,
                    ChargifyProductHandle = chargifySubscription.Product.Handle
                },
                Payment = new SubscriptionPaymentModel
                {
                    Balance = chargifySubscription.BalanceInCents / 100M,
                    CreditBalance = chargifySubscription.CreditBalanceInCents / 100M,
                    Frequency = GetFrequency(softwareProduct, chargifySubscription.ProductPricePointId, chargifySubscription.Id.ToString()),
                    Price = chargifySubscription.ProductPriceInCents / 100M,
                    NextBillingAmount = chargifySubscription.CurrentBillingAmountInCents / 100M,
                    LastBillingDate = chargifySubscription.CurrentPeriodStartedAt,
                    NextBillingDate = chargifySubscription.CurrentPeriodEndsAt,
                    NetTerms = chargifySubscription.NetTerms,
                    PaymentType = chargifySubscription.PaymentType,
                    CollectionMethod = chargifySubscription.PaymentCollectionMethod,
                    CreditCard = creditCard,
                    Currency = chargifySubscription.Currency
                },
                Status = chargifySubscription.State,
                OnHoldDate = chargifySubscription.OnHoldAt,
                Cancel = new SubscriptionCancelModel
                {
                    CancelAtEndOfPeriod = chargifySubscription.CancelAtEndOfPeriod.GetValueOrDefault(),
                    DelayedDate = chargifySubscription.DelayedCancelAt,
                    Date = chargifySubscription.CanceledAt,
                    ReasonCode = chargifySubscription.ReasonCode,
                    CancellationMessage = chargifySubscription.CancellationMessage
                }
            };

            return model;
        }

        /// <summary>
        /// Derives the software product id by stripping the pro_ prefix from the product handle, so
        /// a handle of pro_x gives x. Null or empty handles and handles that do not start with the
        /// prefix give null, which MapAsync treats as a subscription to ignore. The comparison is
        /// case-sensitive, so PRO_x also gives null.
        /// </summary>
        private string GetSoftwareProductIdFromProductHandle(string handle)
        {
            if (string.IsNullOrEmpty(handle))
            {
                return null;
            }

            const string PRO_HANDLE_PREFIX = "pro_";

            if (!handle.StartsWith(PRO_HANDLE_PREFIX))
            {
                return null;
            }

            return handle.Substring(PRO_HANDLE_PREFIX.Length);
        }

        /// <summary>
        /// Reads one subscription's metadata without mapping the subscription itself. The id must
        /// be a numeric string, because long.Parse throws on anything else, null included.
        /// </summary>
        public async Task<SubscriptionMetadataModel> GetMetadataAsync(string subscriptionId)
        {
            var metadataForSubscription = await metadataReader.GetAllMetadataForSubscriptionAsync(long.Parse(subscriptionId)).ConfigureAwait(false);

            return GetMetadata(metadataForSubscription);
        }

        /// <summary>
        /// Builds the detailed view of one subscription and returns null exactly when MapAsync
        /// does, before any metadata or remote call is made. The later steps depend on their order.
        /// Metadata and customer metadata supply the ids that the license lookups need. The system
        /// id derived from the software product picks which lookup runs. The full software product
        /// is then fetched again, because add-on matching needs its Addons list, which the summary
        /// set by MapAsync does not fill in.
        /// </summary>
        public async Task<SubscriptionWithDetailsModel> MapWithDetailsAsync(Chargify.Domain.Subscription.Models.SubscriptionModel chargifySubscription, ICommonConfiguration commonConfiguration)
        {
            SubscriptionWithDetailsModel model = new()
            {
                Subscription = await MapAsync(chargifySubscription).ConfigureAwait(false)
            };

            if (model.Subscription == null)
            {
                return null;
            }

            //Metadata
            var metadataForSubscription = await metadataReader.GetAllMetadataForSubscriptionAsync(chargifySubscription.Id).ConfigureAwait(false);
            model.Metadata = GetMetadata(metadataForSubscription);

            //Customer metadata
            var customerWithMetadata = await customerMapper.MapAndFetchMetadataAsync(model.Subscription.Customer).ConfigureAwait(false);
            // CustomerMetadata can be null, and the lookups below use null-conditional access. In
            // that case they receive null ids and return null without querying.
            model.CustomerMetadata = customerWithMetadata.Metadata;

            // Only the system ids pro, lucid and compass lead to a lookup. Any other value leaves
            // ProLicense, ProLicense2, Lucid and CompassLicense unset.
            string systemId = SoftwareProductSystemIdMapper.GetSystemId(model.Subscription.SoftwareProduct.Id);

            if (systemId == "pro")
            {
                // A pro subscription can carry two licenses, taken from the License ID and License
                // ID 2 metadata keys. Each is looked up separately against the same clinic id, and
                // either one may come back null.
                model.ProLicense = await GetProLicenseAsync(model.CustomerMetadata?.ProClinicId, model.Metadata?.Software.LicenseId).ConfigureAwait(false);
                model.ProLicense2 = await GetProLicenseAsync(model.CustomerMetadata?.ProClinicId, model.Metadata?.Software.LicenseId2).ConfigureAwait(false);
            }
            else if (systemId == "lucid")
            {
                model.Lucid = await GetLucidAsync(model.CustomerMetadata?.LinkAccountId).ConfigureAwait(false);
            }
            else if (systemId == "compass")
            {
                // Compass uses the same License ID key as the first pro license, but pairs it with
                // the customer's Compass account id instead of a clinic id.
                model.CompassLicense = await GetCompassLicenseAsync(model.CustomerMetadata?.CompassAccountId, model.Metadata?.Software.LicenseId).ConfigureAwait(false);
            }

            model.SoftwareProduct = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdFromCacheQuery { Id = model.Subscription.SoftwareProduct.Id }).ConfigureAwait(false);

            // Add-ons and renewal both parse back the string Id that MapAsync built from the
            // numeric Chargify id, so the long.Parse inside each of them gets a valid number here.
            model.ReoccurringAddons = await GetReoccurringAddonsAsync(model.Subscription.Id, model.SoftwareProduct).ConfigureAwait(false);
            model.Renewal = await GetRenewalAsync(model.Subscription.Id).ConfigureAwait(false);

            model.ReferralBonusSummary = await referralBonusQueryHandler.HandleAsync(new ReferralBonusGetSubscriptionSummaryQuery { BonusSubscriptionId = model.Subscription.Id }).ConfigureAwait(false);

            // The referral URL is built only for the link_business product and only when the
            // customer has a non-empty referral code; in every other case it is set to null
            // explicitly.
            if (model.Subscription.SoftwareProduct.Id == "link_business")
            {
                model.ReferralUrl = string.IsNullOrEmpty(model?.Subscription?.Customer?.ReferralCode) ? null : GetLucidBusinessReferralUrl(model.Subscription.Customer.ReferralCode, commonConfiguration);
            }
            else
            {
                model.ReferralUrl = null;
            }

            return model;
        }

        /// <summary>
        /// Builds the store sign-up link for a referral. The code and the store base URL both go
        /// through RequiredStringValidator first. The base must end in a slash because the path is
        /// appended with no separator. With a base of B/ and a code of abc, the result is
        /// B/registrations/plan?productid=link_business&amp;ReferralCode=abc. A configured default
        /// promotion id P adds &amp;promotionid=P.
        /// </summary>
        private string GetLucidBusinessReferralUrl(string referralCode, ICommonConfiguration commonConfiguration)
        {
            RequiredStringValidator.Validate(referralCode, nameof(referralCode));
            RequiredStringValidator.Validate(commonConfiguration.StoreBaseUrl, nameof(commonConfiguration.StoreBaseUrl));

            if (!commonConfiguration.StoreBaseUrl.EndsWith("/"))
            {
                throw new ArgumentException("commonConfiguration.StoreBaseUrl must end with a forward slash");
            }

            var baseUrl = $"{commonConfiguration.StoreBaseUrl}registrations/plan?productid=link_business&ReferralCode={referralCode}";
            if (!string.IsNullOrEmpty(commonConfiguration.StoreDefaultLucidBusinessPromotionId))
            {
                baseUrl = $"{baseUrl}&promotionid={commonConfiguration.StoreDefaultLucidBusinessPromotionId}";
            }
            return baseUrl;
        }

        /// <summary>
        /// Returns null without a remote call when the customer has no linked account id. Otherwise
        /// it asks the account web client for the remote sign-up URL and keeps only that URL.
        /// </summary>
        private async Task<SubscriptionLucidModel> GetLucidAsync(string lucidAccountId)
        {
            if (string.IsNullOrEmpty(lucidAccountId))
            {
                return null;
            }

            SubscriptionLucidModel result = new()
            {
                RemoteSignUpUrl = (await lucidAccountWebClient.HandleAsync(new AccountGetRemoteSignUpUrlQuery { Id = lucidAccountId }).ConfigureAwait(false)).Url
            };

            return result;
        }

        /// <summary>
        /// Asks Chargify for a preview of the next renewal and turns each cents total into a
        /// decimal, so a TotalInCents of 10500 becomes a Total of 105.00. UncalculatedTaxes is
        /// copied as given, and the id must parse as a long.
        /// </summary>
        private async Task<SubscriptionRenewalModel> GetRenewalAsync(string id)
        {
            var preview = await subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionPreviewRenewalRequest>(new SubscriptionIdentifier { Id = long.Parse(id) }, new SubscriptionPreviewRenewalRequest())).ConfigureAwait(false);

            return new SubscriptionRenewalModel
            {
                Subtotal = preview.SubtotalInCents / 100M,
                Discount = preview.TotalDiscountInCents / 100M,
                Tax = preview.TotalTaxInCents / 100M,
                TaxesUncalculated = preview.UncalculatedTaxes,
                Total = preview.TotalInCents / 100M,
                AmountDue = preview.TotalAmountDueInCents / 100M
            };
        }

        /// <summary>
        /// Finds which of the product's recurring add-ons are active on this subscription by
        /// joining two lists on the Chargify component id. It returns null, never an empty list, in
        /// five cases: the product has no add-ons, none of them recur, the subscription has no
        /// components, none of the components are enabled, or no enabled component matches. The
        /// remote component query runs only after the product-side checks pass.
        /// </summary>
        private async Task<IEnumerable<SubscriptionReoccurringAddonModel>> GetReoccurringAddonsAsync(string id, SoftwareProductModel softwareProduct)
        {
            if (softwareProduct?.Addons == null || !softwareProduct.Addons.Any())
            {
                return null;
            }

            var softwareProductAddons = softwareProduct.Addons.Where(a => a.IsReoccurring).ToList();

            if (!softwareProductAddons.Any())
            {
                return null;
            }

            //Get the subscription components from Chargify
            var components = await subscriptionWebClient.HandleAsync(new SubscriptionGetAllComponentsQuery { Id = long.Parse(id) }).ConfigureAwait(false);

            if (components == null || !components.Any())
            {
                return null;
            }

            //Filter out the disabled ones
            components = components.Where(c => c.Enabled).ToList();

            if (!components.Any())
            {
                return null;
            }

            //Convert the software product add ons to a dictionary
            Dictionary<long, SoftwareProductAddonModel> softwareProductAddonsDictionary = softwareProductAddons.ToDictionary(a => a.ChargifyComponentId);

            List<SubscriptionReoccurringAddonModel> addons = new();

            //Go through the subscription's components and check to see if they are the add ons
            foreach (var component in components)
            {
                // The dictionary is keyed by ChargifyComponentId, so two recurring add-ons that
                // share a component id make ToDictionary throw before this loop runs. Example:
                // enabled components 10 and 20 against one recurring add-on with component id 20
                // give a single entry holding that add-on's Id and catalogue Price. Component 10
                // is ignored.
                if (softwareProductAddonsDictionary.ContainsKey(component.ComponentId))
                {
                    var softwareProductAddon = softwareProductAddonsDictionary[component.ComponentId];

                    SubscriptionReoccurringAddonModel addon = new()
                    {
                        Id = softwareProductAddon.Id,
                        Price = softwareProductAddon.Price
                    };

                    addons.Add(addon);
                }
            }

            if (!addons.Any())
            {
                return null;
            }

            return addons;
        }

        /// <summary>
        /// Looks up a Compass license by account id and license id. If either id is missing, it
        /// returns null without a query. A not-found error from the handler also gives null, while
        /// any other exception from the handler propagates.
        /// </summary>
        private async Task<CompassLicenseModel> GetCompassLicenseAsync(string compassAccountId, string licenseId)
        {
            //check for no values
            if (string.IsNullOrEmpty(compassAccountId))
            {
                return null;
            }
            if (string.IsNullOrEmpty(licenseId))
            {
                return null;
            }

            //create the query
            CompassLicenseGetByIdQuery query = new()
            {
                AccountId = compassAccountId,
                Id = licenseId
            };

            try
            {
                return await compassLicenseQueryHandler.HandleAsync(query).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                //This is expected if it doesn't exist (this actually happens pretty often).
                return null;
            }
        }

        /// <summary>
        /// Uses the same pattern as GetCompassLicenseAsync but is keyed by clinic id instead of
        /// account id. Missing ids or a license that is not found give null, and other failures
        /// propagate.
        /// </summary>
        private async Task<ProLicenseModel> GetProLicenseAsync(string proClinicId, string licenseId)
        {
            //check for no values
            if (string.IsNullOrEmpty(proClinicId))
            {
                return null;
            }
            if (string.IsNullOrEmpty(licenseId))
            {
                return null;
            }

            //create the query
            ProLicenseGetByIdQuery query = new()
            {
                ClinicId = proClinicId,
                Id = licenseId
            };

            try
            {
                return await proLicenseQueryHandler.HandleAsync(query).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                //This is expected if it doesn't exist (this actually happens pretty often).
                return null;
            }
        }

        /// <summary>
        /// Assembles the subscription metadata from the list of metadata entries, reading each
        /// field by its display key through metadataReader. Software is always a new object.
        /// Agreement and Referral can be null when the reader yields no agreement date or no
        /// referral details.
        /// </summary>
        private SubscriptionMetadataModel GetMetadata(IEnumerable<MetadataModel> metadataForSubscription)
        {
            return new SubscriptionMetadataModel
            {
                Software = GetSoftware(metadataForSubscription),
                Agreement = GetAgreement(metadataForSubscription),
                DemoExpirationDate = metadataReader.GetDateTimeFromMetadata("Demo Expiration Date", metadataForSubscription),
                IsDemo = metadataReader.GetBoolFromMetadata("Is Demo", metadataForSubscription),
                Terminated = metadataReader.GetBoolFromMetadata("Terminated", metadataForSubscription),
                LegacyNSSubscriptionInternalId = metadataReader.GetStringFromMetadata("Legacy NS Subscription Internal ID", metadataForSubscription),
                Location = metadataReader.GetStringFromMetadata("Location", metadataForSubscription),
                ShippingAddressee = metadataReader.GetStringFromMetadata("Shipping Addressee", metadataForSubscription),
                ShippingPhone = metadataReader.GetStringFromMetadata("Shipping Phone", metadataForSubscription),
                ShippingStatus = metadataReader.GetStringFromMetadata("Shipping Status", metadataForSubscription),
                Finance = GetFinance(metadataForSubscription),
                HandCradleSerialNumber = metadataReader.GetStringFromMetadata("HC Serial Number", metadataForSubscription),
                Referral = GetReferral(metadataForSubscription)
            };
        }

        /// <summary>
        /// Collects the license and library fields. The License ID and License ID 2 values read
        /// here are what MapWithDetailsAsync passes to the license lookups. Split Combo Old License
        /// IDs and Pro Addons are read as string sequences rather than single strings.
        /// </summary>
        private SubscriptionMetadataSoftwareModel GetSoftware(IEnumerable<MetadataModel> metadataForSubscription)
        {
            return new SubscriptionMetadataSoftwareModel
            {
                LicenseId = metadataReader.GetStringFromMetadata("License ID", metadataForSubscription),
                LicenseId2 = metadataReader.GetStringFromMetadata("License ID 2", metadataForSubscription),
                SplitComboOldLicenseIds = metadataReader.GetIEnumerableStringFromMetadata("Split Combo Old License IDs", metadataForSubscription),
                BalanceLibrary = metadataReader.GetStringFromMetadata("Balance Library", metadataForSubscription),
                Compass2Library = metadataReader.GetStringFromMetadata("Compass 2 Library", metadataForSubscription),
                Compass5Library = metadataReader.GetStringFromMetadata("Compass 5 Library", metadataForSubscription),
                InsightsLibrary = metadataReader.GetStringFromMetadata("Insights Library", metadataForSubscription),
                LinkProductLibrary = metadataReader.GetStringFromMetadata("Link Product Library", metadataForSubscription),
                ProAddons = metadataReader.GetIEnumerableStringFromMetadata("Pro Addons", metadataForSubscription),
                LicenseError = metadataReader.GetBoolFromMetadata("License Error", metadataForSubscription),
                WaitingOnCredentials = metadataReader.GetBoolFromMetadata("Waiting on Credentials", metadataForSubscription),
                WaitingOnPrescription = metadataReader.GetBoolFromMetadata("Waiting on Prescription", metadataForSubscription),
                SplitCombo = metadataReader.GetBoolFromMetadata("Split Combo", metadataForSubscription),
            };
        }

        /// <summary>
        /// An agreement exists only when an agreement date is present. Without a date, the id, IP
        /// address and version are not read at all, even if those keys are set.
        /// </summary>
        private SubscriptionMetadataAgreementModel GetAgreement(IEnumerable<MetadataModel> metadataForSubscription)
        {
            var date = metadataReader.GetDateTimeFromMetadata("Software Agreement Date", metadataForSubscription);
            if (!date.HasValue)
            {
                return null;
            }

            return new SubscriptionMetadataAgreementModel
            {
                Date = date.Value,
                Id = metadataReader.GetStringFromMetadata("Software Agreement ID", metadataForSubscription),
                IpAddress = metadataReader.GetStringFromMetadata("Software Agreement IP Address", metadataForSubscription),
                Version = metadataReader.GetIntFromMetadata("Software Agreement Version", metadataForSubscription),
            };
        }

        /// <summary>
        /// Turns empty strings into null and drops the name when both of its parts are null. It
        /// returns null when name, email and phone are all missing. For example, metadata holding
        /// only a Referral Email gives a model with that email, a null Name and a null Phone. A
        /// referral with just a first name keeps Name, with LastName set to null.
        /// </summary>
        private SubscriptionMetadataReferralModel GetReferral(IEnumerable<MetadataModel> metadataForSubscription)
        {
            SubscriptionMetadataReferralModel model = new()
            {
                Name = new PersonNameSummaryModel
                {
                    FirstName = metadataReader.GetStringFromMetadata("Referral First Name", metadataForSubscription),
                    LastName = metadataReader.GetStringFromMetadata("Referral Last Name", metadataForSubscription)
                },
                Email = metadataReader.GetStringFromMetadata("Referral Email", metadataForSubscription),
                Phone = metadataReader.GetStringFromMetadata("Referral Phone", metadataForSubscription)
            };

            if (string.IsNullOrEmpty(model.Name.FirstName))
            {
                model.Name.FirstName = null;
            }
            if (string.IsNullOrEmpty(model.Name.LastName))
            {
                model.Name.LastName = null;
            }
            if (string.IsNullOrEmpty(model.Phone))
            {
                model.Phone = null;
            }
            if (string.IsNullOrEmpty(model.Email))
            {
                model.Email = null;
            }

            if ((model.Name.FirstName == null) && (model.Name.LastName == null))
            {
                model.Name = null;
            }

            if ((model.Name == null) && (model.Email == null) && (model.Phone == null))
            {
                return null;
            }

            return model;
        }

        /// <summary>
        /// When present, the plan start date is shifted forward by seven hours before it is stored;
        /// a missing date stays null. The two amounts are read through the reader's variant that
        /// ignores currency symbols.
        /// </summary>
        private SubscriptionMetadataFinanceModel GetFinance(IEnumerable<MetadataModel> metadataForSubscription)
        {
            var plansStartDate = metadataReader.GetDateTimeFromMetadata("Financed Plan Start Date", metadataForSubscription);
            if (plansStartDate.HasValue)
            {
                plansStartDate = plansStartDate.Value.AddHours(7);
            }

            return new SubscriptionMetadataFinanceModel
            {
                FinancedAmount = metadataReader.GetDecimalFromMetadataIgnoringCurrencySymbols("Financed Amount", metadataForSubscription),
                FinancedMonthlyPaymentAmount = metadataReader.GetDecimalFromMetadataIgnoringCurrencySymbols("Financed Monthly Payment Amount", metadataForSubscription),
                FinancedPlanStartDate = plansStartDate,
                FinancialSubscriptionId = metadataReader.GetStringFromMetadata("Financial Subscription ID", metadataForSubscription),
            };
        }

        /// <summary>
        /// Chooses the billing frequency by checking the subscription's price point against the
        /// product's monthly id first and then its yearly id, so Month wins if both ids are equal.
        /// A price point that matches neither throws ObjectNotFoundException naming the
        /// subscription, and MapAsync does not catch it.
        /// </summary>
        private SubscriptionPaymentFrequencyEnum GetFrequency(SoftwareProductModel softwareProduct, long productPricePointId, string subscriptionId)
        {
            if (productPricePointId == softwareProduct.Subscription.MonthChargifyPricePointId)
            {
                return SubscriptionPaymentFrequencyEnum.Month;
            }

            if (productPricePointId == softwareProduct.Subscription.YearChargifyPricePointId)
            {
                return SubscriptionPaymentFrequencyEnum.Year;
            }

            throw new ObjectNotFoundException("Frequency for Subscription " + subscriptionId + " not found.");
        }
    }
}
