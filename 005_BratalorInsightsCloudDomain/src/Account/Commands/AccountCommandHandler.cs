using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Address.Domain.Subdivision.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextVerification;
using Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.User.Commands;
using Bratalor.Insights.Cloud.Domain.User.Commands.Request;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.User.Commands;
using System.Text.RegularExpressions;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands
{
    /// <summary>
    /// Implements IAccountCommandHandler with one HandleAsync overload per request type. Every
    /// dependency sits in a readonly field set once by the constructor, so the handler keeps no
    /// state between calls and each call works only on its command plus whatever it loads.
    /// </summary>
    public class AccountCommandHandler : IAccountCommandHandler
    {
        private readonly Queries.IAccountQueryHandler accountQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAccountRepository accountRepository;
        private readonly IEmailer emailer;
        private readonly EmailTemplate.Commands.IEmailTemplateCommandHandler emailTemplateCommandHandler;
        private readonly IPhoneValidator phoneValidator;
        private readonly SoftwareProduct.Queries.ISoftwareProductQueryHandler softwareProductQueryHandler;
        private readonly StreetAddressValidator streetAddressValidator;
        private readonly Distributor.Queries.IDistributorQueryHandler distributorQueryHandler;
        private readonly IAccountIdGenerator accountIdGenerator;
        private readonly Client.Infrastructure.IClientRepository clientRepository;
        private readonly Client.Infrastructure.IClientReader clientReader;
        private readonly Language.Queries.ILanguageQueryHandler languageQueryHandler;
        private readonly Program.Queries.IProgramQueryHandler programQueryHandler;
        private readonly IPandaDocConfiguration pandaDocConfiguration;
        private readonly CurrencyExchangeRate.Queries.ICurrencyExchangeRateQueryHandler currencyExchangeRateQueryHandler;
        private readonly ICountryQueryHandler countryQueryHandler;
        private readonly ISubdivisionQueryHandler subdivisionQueryHandler;
        private readonly IJsonCloner jsonCloner;
        private readonly ICdnConfiguration cdnConfiguration;
        private readonly AccountMetric.Commands.IAccountMetricCommandHandler accountMetricCommandHandler;
        private readonly IAccountEmailCommandHandler accountEmailCommandHandler;
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;
        private readonly ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader;
        private readonly User.Commands.IUserCommandHandler userCommandHandler;
        private readonly AccountPropertyCalculator accountPropertyCalculator;
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;
        private readonly IIANATimeZones ianaTimeZones;
        private readonly IAccountAppointmentSettingCommandHandler accountAppointmentSettingCommandHandler;
        private readonly IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler;
        private readonly JalrezaReferralCode.Queries.IJalrezaReferralCodeQueryHandler jalrezaReferralCodeQueryHandler;

        /// <summary>
        /// Stores each injected dependency as given without null checks, so a missing dependency
        /// surfaces only when a handler first dereferences it.
        /// </summary>
        public AccountCommandHandler(
            IAccountRepository accountRepository,
            User.Commands.IUserCommandHandler userCommandHandler,
            IAccountReader accountReader,
            SoftwareProduct.Queries.ISoftwareProductQueryHandler softwareProductQueryHandler,
            Queries.IAccountQueryHandler accountQueryHandler,
            ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader,
            EmailTemplate.Commands.IEmailTemplateCommandHandler emailTemplateCommandHandler,
            IEmailer emailer,
            StreetAddressValidator streetAddressValidator,
            IPhoneValidator phoneValidator,
            Distributor.Queries.IDistributorQueryHandler distributorQueryHandler,
            IAccountIdGenerator accountIdGenerator,
            Client.Infrastructure.IClientRepository clientRepository,
            Client.Infrastructure.IClientReader clientReader,
            Language.Queries.ILanguageQueryHandler languageQueryHandler,
            Program.Queries.IProgramQueryHandler programQueryHandler,
            IPandaDocConfiguration pandaDocConfiguration,
            CurrencyExchangeRate.Queries.ICurrencyExchangeRateQueryHandler currencyExchangeRateQueryHandler,
            ICountryQueryHandler countryQueryHandler,
            ISubdivisionQueryHandler subdivisionQueryHandler,
            IAccountEmailCommandHandler accountEmailCommandHandler,
            ICustomerPortalConfiguration customerPortalConfiguration,
            IJsonCloner jsonCloner,
            ICdnConfiguration cdnConfiguration,
            AccountMetric.Commands.IAccountMetricCommandHandler accountMetricCommandHandler,
            AccountPropertyCalculator accountPropertyCalculator,
            IDistributorJalrezaConfig distributorJalrezaConfig,
            IIANATimeZones ianaTimeZones,
            IAccountAppointmentSettingCommandHandler accountAppointmentSettingCommandHandler,
            IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler,
            JalrezaReferralCode.Queries.IJalrezaReferralCodeQueryHandler jalrezaReferralCodeQueryHandler)
        {
            this.accountRepository = accountRepository;
            this.userCommandHandler = userCommandHandler;
            this.accountReader = accountReader;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.termsAndConditionsAgreementReader = termsAndConditionsAgreementReader;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.emailer = emailer;
            this.streetAddressValidator = streetAddressValidator;
            this.phoneValidator = phoneValidator;
            this.distributorQueryHandler = distributorQueryHandler;
            this.accountIdGenerator = accountIdGenerator;
            this.clientRepository = clientRepository;
            this.clientReader = clientReader;
            this.languageQueryHandler = languageQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.pandaDocConfiguration = pandaDocConfiguration;
            this.currencyExchangeRateQueryHandler = currencyExchangeRateQueryHandler;
            this.countryQueryHandler = countryQueryHandler;
            this.subdivisionQueryHandler = subdivisionQueryHandler;
            this.accountEmailCommandHandler = accountEmailCommandHandler;
            this.customerPortalConfiguration = customerPortalConfiguration;
            this.jsonCloner = jsonCloner;
            this.cdnConfiguration = cdnConfiguration;
            this.accountMetricCommandHandler = accountMetricCommandHandler;
            this.accountPropertyCalculator = accountPropertyCalculator;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
            this.ianaTimeZones = ianaTimeZones;
            this.accountAppointmentSettingCommandHandler = accountAppointmentSettingCommandHandler;
            this.accountAppointmentSettingQueryHandler = accountAppointmentSettingQueryHandler;
            this.jalrezaReferralCodeQueryHandler = jalrezaReferralCodeQueryHandler;
        }

        /// <summary>
        /// Chooses the compass region of a distributor for an address by comparing resolved ids
        /// rather than raw names, so two spellings that the country lookup maps to the same id
        /// still match. A province-level match is searched first across all regions; only if none
        /// is found does a country-wide match count. The result is null whenever the inputs are
        /// missing or nothing matches, and callers store that null as the compass RegionId instead
        /// of failing.
        /// </summary>
        private async Task<string> GetDistributorRegionIdWithAddressAsync(DistributorModel distributor, string country, string subdivision, CancellationToken cancellationToken = default)
        {
            // Without an address country there is nothing to match against, so no region is
            // chosen.
            if (string.IsNullOrEmpty(country))
            {
                return null;
            }

            // The null-conditional also covers a null distributor, so a missing distributor and a
            // distributor without regions both give null rather than an exception.
            if (distributor?.Regions == null || !distributor.Regions.Any())
            {
                return null;
            }
            // The address country must resolve to an id. An unknown country name makes
            // GetCountryIdAsync return null, and that ends the search here.
            string addressCountryId = await GetCountryIdAsync(country, cancellationToken).ConfigureAwait(false);
            if (string.IsNullOrEmpty(addressCountryId))
            {
                return null;
            }

            // The subdivision id stays null when the address has no province or the province name
            // does not resolve within the address country; a null id skips the province-level pass
            // entirely.
            string addressSubdivisionId = null;
            if (!string.IsNullOrEmpty(subdivision))
            {
                addressSubdivisionId = await GetSubdivisionIdAsync(addressCountryId, subdivision, cancellationToken).ConfigureAwait(false);
            }

            if (!string.IsNullOrEmpty(addressSubdivisionId))
            {
                // First pass. Only a location naming both a country and a province is considered,
                // and it matches when both resolve and both ids equal the address ids. Regions are
                // walked in list order and the first hit wins, so a province match beats any
                // country-only location of an earlier region.
                foreach (var region in distributor.Regions)
                {
                    if (region.Locations != null && region.Locations.Any())
                    {
                        foreach (var location in region.Locations)
                        {
                            if (!string.IsNullOrEmpty(location.Country) && !string.IsNullOrEmpty(location.Province))
                            {
                                // Location names are resolved on every call, so this pass can cost
                                // up to two lookups for each province-level location before a
                                // match is found.
                                string locationCountryId = await GetCountryIdAsync(location.Country, cancellationToken).ConfigureAwait(false);
                                if (!string.IsNullOrEmpty(locationCountryId))
                                {
                                    string locationSubdivisionId = await GetSubdivisionIdAsync(locationCountryId, location.Province, cancellationToken).ConfigureAwait(false);
                                    if (!string.IsNullOrEmpty(locationSubdivisionId) && locationCountryId == addressCountryId && locationSubdivisionId == addressSubdivisionId)
                                    {
                                        return region.Id;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Second pass, reached only when no province match was found. Only locations with a
            // country and an empty province count, so a province-level location never serves as a
            // country-wide fallback. Example: region A lists Canada with no province and region B
            // lists Canada, Ontario. An Ontario address returns B from the first pass even though
            // A comes first. A Quebec address fails B and returns A here.
            foreach (var region in distributor.Regions)
            {
                if (region.Locations != null && region.Locations.Any())
                {
                    foreach (var location in region.Locations)
                    {
                        if (!string.IsNullOrEmpty(location.Country) && string.IsNullOrEmpty(location.Province))
                        {
                            string locationCountryId = await GetCountryIdAsync(location.Country, cancellationToken).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(locationCountryId) && locationCountryId == addressCountryId)
                            {
                                return region.Id;
                            }
                        }
                    }
                }
            }

            // No location of any region covers the address.
            return null;
        }

        /// <summary>
        /// Maps a country name to its id. Only ObjectNotFoundException is turned into null; any
        /// other failure of the country query propagates to the caller.
        /// </summary>
        private async Task<string> GetCountryIdAsync(string countryName, CancellationToken cancellationToken = default)
        {
            try
            {
                var country = await this.countryQueryHandler.GetByNameAsync(countryName, cancellationToken).ConfigureAwait(false);
                return country.Id;
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Same pattern as GetCountryIdAsync, but the name is looked up within the given country
        /// id, so the same subdivision name under two countries resolves separately.
        /// </summary>
        private async Task<string> GetSubdivisionIdAsync(string countryId, string subdivisionName, CancellationToken cancellationToken = default)
        {
            try
            {
                var subdivision = await this.subdivisionQueryHandler.GetByNameAsync(countryId, subdivisionName, cancellationToken).ConfigureAwait(false);
                return subdivision.Id;
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates an account. The person, contact and license inputs are validated and normalized,
        /// then compass and general settings and a referral code are built. Next the account id is
        /// assigned, the master client is written, and the aggregate is inserted. Finally the
        /// user's roles are updated and the stored model is decorated and returned.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Person and contact info are required because both become the account's master client
            // and the master client info stored on the aggregate.
            if (command.Request.PersonInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.PersonInfo));
            }

            if (command.Request.ContactInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.ContactInfo));
            }

            // Email and phone are replaced in place on the request, so the normalized values are
            // what both the master client and the aggregate receive below.
            command.Request.ContactInfo.Email = EmailValidator.NormalizeAndValidate(command.Request.ContactInfo.Email, nameof(command.Request.ContactInfo.Email));
            command.Request.ContactInfo.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.ContactInfo.Phone);
            // The awaited validator normalizes the address in place, and any rejection happens
            // before anything is written.
            await streetAddressValidator.NormalizeAndValidateAsync(command.Request.ContactInfo.Address, cancellationToken).ConfigureAwait(false);
            // Fails before any write when the license is null, has no addon ids, or names an addon
            // the software product query does not return.
            AccountCreateLicenseForAggregateRequest licenseAggregateRequest = await GetCreateLicenseForAggregateRequestAsync(command.Request.License).ConfigureAwait(false);

            // Compass is detected from the program ids carried by the chosen addons, not from the
            // addon ids. An addon whose ProgramIds is null or empty contributes nothing. Example:
            // addons with programs [compass] and [advancedfood] give true; a single addon with
            // programs [advancedfood] gives false.
            bool includeCompass = (licenseAggregateRequest.Addons.Where(a => a.ProgramIds != null && a.ProgramIds.Any()).SelectMany(a => a.ProgramIds)).Contains("compass");
            AccountSettingsCompassModel compassSettings = null;
            if (includeCompass)
            {
                // With the compass program licensed, the request must name a distributor, and that
                // distributor is fetched so its regions can be matched against the contact
                // address.
                RequiredStringValidator.Validate(command.Request.Settings.CompassSettings.DistributorId, nameof(command.Request.Settings.CompassSettings.DistributorId));
                var distributorGetByIdQuery = new DistributorGetByIdQuery
                {
                    Id = command.Request.Settings.CompassSettings.DistributorId,
                };

                var distributor = await this.distributorQueryHandler.HandleAsync(distributorGetByIdQuery, cancellationToken).ConfigureAwait(false);

                // The region comes from the contact address just normalized above. No match leaves
                // RegionId null rather than failing the create.
                string regionId = await this.GetDistributorRegionIdWithAddressAsync(distributor, command.Request?.ContactInfo?.Address?.Country, command.Request?.ContactInfo?.Address?.Province, cancellationToken).ConfigureAwait(false);

                // New compass settings start with no category filter, at most 10 items shown,
                // sorting by score and inventory off. The compass settings handler can later
                // replace these values.
                compassSettings = new AccountSettingsCompassModel
                {
                    DistributorId = command.Request.Settings.CompassSettings.DistributorId,
                    RegionId = regionId,
                    DistributorCategoryIds = null,
                    MaxDisplayCount = 10,
                    Sort = AccountSettingsCompassSortEnum.Score,
                    UseInventory = false,
                };
            }

            // Without compass, Compass stays null. The language falls back to "en" when the
            // request gives none, and the time zone is stored as given, without the ianaTimeZones
            // check that the time zone change handler performs.
            var settings = new AccountSettingsModel
            {
                AffiliateLink = null,
                Compass = compassSettings,
                LanguageId = command.Request.LanguageId ?? "en",
                TimeZoneId = command.Request.TimeZoneId,
                CommunicationPreference = command.Request.CommunicationPreference,
            };

            // The master client info shares the request's PersonInfo and ContactInfo objects. Any
            // later in-place change to them, such as the email assignment in
            // CreateMasterClientAsync, also shows up in this model.
            var masterClientInfo = new AccountMasterClientInfoModel
            {
                PersonInfo = command.Request.PersonInfo,
                ContactInfo = command.Request.ContactInfo,
                Name = command.Request.PersonInfo?.Name?.ToShort(),
                Image = null,
            };
            // Chosen before anything is written, as a code that no existing account was found to
            // hold at the time of the query.
            var referralCode = await this.GenerateReferralCodeAsync(cancellationToken).ConfigureAwait(false);

            var requestForAggregate = new AccountCreateForAggregateRequest
            {
                UserId = command.Request.UserId,
                CustomerId = command.Request.CustomerId,
                License = licenseAggregateRequest,
                MasterClientInfo = masterClientInfo,
                Agreement = command.Request.Agreement,
                Settings = settings,
                ReferralCode = referralCode,
                RegistrationId = command.Request.RegistrationId,
                ShowProfessionalProducts = command.Request.ShowProfessionalProducts,
            };

            // The account id must be on the identifier before the master client is written,
            // because the client is keyed by this id together with the fixed client id "1".
            command.Identifier.Id = await accountIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            // The master client is written before the account is inserted. If a client "1" already
            // exists under this id, it is updated and unarchived instead of inserted.
            await this.CreateMasterClientAsync(command, cancellationToken).ConfigureAwait(false);

            // The aggregate takes the identifier carrying the new id and the fully built aggregate
            // request.
            var accountAggregate = new AccountAggregate(command.Identifier, requestForAggregate);

            // The repository returns the stored model, which the remaining steps decorate and
            // return.
            var model = await this.accountRepository.InsertAsync(accountAggregate, requestForAggregate, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // Runs only after the account exists, and only when the request names a user.
            await this.UpdateUserRoles(command.Request.UserId, cancellationToken).ConfigureAwait(false);

            // Calculated properties are added to the returned model using the current UTC time and
            // the configured template version.
            this.accountPropertyCalculator.AddProperties(model, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return model;
        }

        /// <summary>
        /// Replaces the license and reconciles the compass settings with it. The new license
        /// decides whether compass is present, and the request's distributor id decides whether
        /// compass settings are rebuilt, kept or rejected.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLicenseRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The identifier must carry an ETag before the account is loaded and updated through
            // the repository.
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            // The new license is converted first, so an unknown addon id fails before the account
            // is loaded.
            var aggregateRequest = new AccountChangeLicenseForAggregateRequest
            {
                License = await this.GetCreateLicenseForAggregateRequestAsync(command.Request.License).ConfigureAwait(false),
            };

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Compass membership is taken from the new license's addon program ids, not from the
            // license the account holds now.
            bool includeCompass = aggregateRequest.License.Addons.Where(a => a.ProgramIds != null && a.ProgramIds.Any()).SelectMany(a => a.ProgramIds).Contains("compass");
            // There are four cases. A distributor id with compass sets or keeps the settings. A
            // distributor id without compass throws. Compass without a distributor id throws. With
            // neither, CompassSettings is left unset on the aggregate request.
            if (!string.IsNullOrEmpty(command.Request.CompassSettings?.DistributorId))
            {
                if (!includeCompass)
                {
                    throw new InvalidOperationException("Cannot set DistributorId without the compass addon");
                }

                // Only a distributor different from the current one rebuilds the settings, which
                // also resets region, categories, display count, sort and inventory to the same
                // defaults used at creation.
                if (account.Aggregate.Settings?.Compass?.DistributorId != command.Request.CompassSettings.DistributorId)
                {
                    RequiredStringValidator.Validate(command.Request.CompassSettings?.DistributorId, nameof(command.Request.CompassSettings.DistributorId));
                    var distributorGetByIdQuery = new DistributorGetByIdQuery
                    {
                        Id = command.Request.CompassSettings.DistributorId,
                    };

                    var distributor = await this.distributorQueryHandler.HandleAsync(distributorGetByIdQuery, cancellationToken).ConfigureAwait(false);

                    // The region is matched from the address already stored on the account's
                    // master client, since this request carries no address.
                    string regionId = await this.GetDistributorRegionIdWithAddressAsync(distributor, account.Aggregate.MasterClientInfo.ContactInfo.Address?.Country, account.Aggregate.MasterClientInfo.ContactInfo.Address?.Province, cancellationToken).ConfigureAwait(false);

                    aggregateRequest.CompassSettings = new AccountSettingsCompassModel
                    {
                        DistributorId = command.Request.CompassSettings.DistributorId,
                        RegionId = regionId,
                        DistributorCategoryIds = null,
                        MaxDisplayCount = 10,
                        Sort = AccountSettingsCompassSortEnum.Score,
                        UseInventory = false,
                    };
                }
                else
                {
                    // For the same distributor, the request is flagged to ignore compass settings
                    // instead of building the defaults the branch above uses, so they do not
                    // replace the current region and categories.
                    aggregateRequest.IgnoreCompassSettings = true;
                }
            }
            else if (includeCompass)
            {
                throw new InvalidOperationException("DistributorId must be set if compass addon is part of the license");
            }

            // The loaded aggregate is changed first. UpdateAsync then receives both the changed
            // aggregate and the original request.
            account.Aggregate.Apply(aggregateRequest);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Converts a license request into the aggregate form. All addon ids are looked up in one
        /// cached software product query, and each product's professional flag, program ids and
        /// feature ids are copied into a license addon. The loop walks the request's AddonIds, so
        /// their order is kept in the result.
        /// </summary>
        private async Task<AccountCreateLicenseForAggregateRequest> GetCreateLicenseForAggregateRequestAsync(AccountCreateLicenseRequest createLicenseRequest)
        {
            if (createLicenseRequest == null)
            {
                throw new ArgumentNullException(nameof(createLicenseRequest));
            }

            if (createLicenseRequest.AddonIds == null || !createLicenseRequest.AddonIds.Any())
            {
                throw new InvalidOperationException("Must have at least one addon id");
            }

            // A null query result is treated as an empty dictionary, so every addon id then fails
            // the check below.
            var accountAddOns = (await this.softwareProductQueryHandler.HandleAsync(
                new SoftwareProductGetAllWithCacheQuery { Ids = createLicenseRequest.AddonIds }).ConfigureAwait(false))?.ToDictionary(s => s.Id) ?? new Dictionary<string, SoftwareProduct.Models.SoftwareProductModel>();

            var licenseAggregateRequestAddons = new List<AccountLicenseAddonModel>();
            foreach (string addonId in createLicenseRequest.AddonIds)
            {
                // Any id the query did not return aborts the whole conversion with
                // ObjectNotFoundException, so no partial license is ever built.
                if (!accountAddOns.ContainsKey(addonId))
                {
                    throw new ObjectNotFoundException($"Software Product {addonId} not found");
                }

                SoftwareProduct.Models.SoftwareProductModel addonModel = accountAddOns[addonId];
                AccountLicenseAddonModel licenseAddon = new AccountLicenseAddonModel
                {
                    Id = addonId,
                    IsProfessional = addonModel.IsProfessional,
                    ProgramIds = addonModel.ProgramIds,
                    FeatureIds = addonModel.FeatureIds,
                };
                licenseAggregateRequestAddons.Add(licenseAddon);
            }

            return new AccountCreateLicenseForAggregateRequest
            {
                Addons = licenseAggregateRequestAddons,
                ExpirationDate = createLicenseRequest.ExpirationDate,
                CentralSubscriptionId = createLicenseRequest.CentralSubscriptionId,
            };
        }

        /// <summary>
        /// Draws candidate codes until one passes the availability check. Each try costs one
        /// account lookup by code, and the loop ends only when a free code is found.
        /// </summary>
        private async Task<string> GenerateReferralCodeAsync(CancellationToken cancellationToken = default)
        {
            while (true)
            {
                // 12 character referral code taken from first 12 chars of guid.
                string baseRandomString = GuidId.GetNewId().ToLowerInvariant().Substring(0, 12);
                string randomString = baseRandomString ?? "";
                // A candidate is free when the lookup by code finds no account.
                if (await this.IsReferralCodeAvailiableAsync(randomString, cancellationToken).ConfigureAwait(false))
                {
                    return randomString;
                }
            }
        }

        /// <summary>
        /// Writes client "1" of the new account from the create request. An existing client is
        /// unarchived and given the request's person and contact info; otherwise a new client
        /// without a parent is inserted.
        /// </summary>
        private async Task CreateMasterClientAsync(AccountCommand<AccountCreateRequest> accountCommand, CancellationToken cancellationToken = default)
        {
            // Existence is probed through the reader, which returns null on not found. The
            // repository load below then fetches the writable aggregate of the same client.
            var existingMasterClient = await this.GetMasterClientAsync(accountCommand.Identifier.Id, cancellationToken).ConfigureAwait(false);
            if (existingMasterClient != null)
            {
                var masterClient = await this.clientRepository.LoadAsync(new ClientIdentifier(accountCommand.Identifier.Id, "1"), cancellationToken).ConfigureAwait(false);

                var clientUpdateRequests = new ClientChangeRequest
                {
                    Archived = false,
                    ContactInfo = accountCommand.Request.ContactInfo,
                    PersonInfo = accountCommand.Request.PersonInfo,
                };

                // The existing client's email is kept. clientUpdateRequests.ContactInfo is the
                // same object as the request's ContactInfo, so this assignment also changes the
                // email inside the master client info that the create handler built before calling
                // this method.
                if (clientUpdateRequests.ContactInfo != null)
                {
                    clientUpdateRequests.ContactInfo.Email = masterClient.Aggregate.ContactInfo.Email;
                }

                masterClient.Aggregate.Apply(clientUpdateRequests);

                await this.clientRepository.UpdateAsync(masterClient, clientUpdateRequests, accountCommand.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // The master client always uses client id "1", the same id GetMasterClientAsync
                // queries, so the two branches address the same client.
                var masterClientIdentifier = new ClientIdentifier(accountCommand.Identifier.Id, "1");

                var masterClientRequest = new ClientCreateRequest
                {
                    ContactInfo = accountCommand.Request.ContactInfo,
                    PersonInfo = accountCommand.Request.PersonInfo,
                    ParentId = null,
                };

                var aggregate = new ClientAggregate(masterClientIdentifier, masterClientRequest);

                await this.clientRepository.InsertAsync(aggregate, masterClientRequest, accountCommand.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns null when the account has no master client. Any other failure of the client
        /// reader propagates.
        /// </summary>
        private async Task<ClientModel> GetMasterClientAsync(string accountId, CancellationToken cancellationToken = default)
        {
            try
            {
                var getMasterClientQuery = new ClientGetByIdQuery
                {
                    AccountId = accountId,
                    Id = "1",
                };
                return await this.clientReader.HandleAsync(getMasterClientQuery, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Records acceptance of the terms. The stored agreement holds the caller's document id and
        /// IP address together with the server's configured template version and current UTC time,
        /// so the caller cannot choose the version or date.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountAgreeToAgreementRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateRequest = new AccountAddTermsAndConditionsAgreementForAggregateRequest()
            {
                Agreement = new AccountTermsAndConditionsAgreementModel
                {
                    PandaDocDocumentId = command.Request.PandaDocDocumentId,
                    Version = this.pandaDocConfiguration.TemplateVersion,
                    Date = DateTime.UtcNow,
                    IPAddress = command.Request.IPAddress,
                },
            };

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(aggregateRequest);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Emails the terms and conditions to the master client's address and returns the account
        /// read through accountReader. It requires no ETag and writes nothing to the account.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountEmailTermsAndConditionsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var getByIdQuery = new AccountGetByIdQuery
            {
                Id = command.Identifier.Id,
            };
            var account = await this.accountReader.HandleAsync(getByIdQuery, cancellationToken).ConfigureAwait(false);

            // Fails before any template work when the master client has no valid email.
            EmailValidator.Validate(account?.MasterClientInfo?.ContactInfo?.Email, nameof(account.MasterClientInfo.ContactInfo.Email));

            // The url placeholder points at the terms PDF for the configured template version
            // under the CDN base URL. For template version 3, the file name ends in -v3.pdf.
            var placeholderDictionary = new Dictionary<string, string>
            {
                { "accountname", account?.MasterClientInfo?.PersonInfo?.Name.ToShort() },
                { "url", $"{this.cdnConfiguration.BaseUrl}/documents/insights-terms-and-conditions-v{this.pandaDocConfiguration.TemplateVersion}.pdf" },
            };

            // The template handler fills the "accounttermsandconditions" template with the
            // placeholders and returns the subject and body sent below.
            var getPopulateEmailTemplateRequest = new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                new EmailTemplateIdentifier("accounttermsandconditions"),
                new EmailTemplateCreatePopulatedEmailTemplateRequest { PlaceholderDictionary = placeholderDictionary },
                command.CreatedByUserId);

            var emailTemplate = await this.emailTemplateCommandHandler.HandleAsync(getPopulateEmailTemplateRequest, cancellationToken).ConfigureAwait(false);

            await this.emailer.SendAsync(
                new EmailSendRequestModel
                {
                    To = new[] { account.MasterClientInfo.ContactInfo.Email },
                    Body = emailTemplate.Body,
                    Subject = emailTemplate.Subject,
                    DebugText = "accounttermsandconditions",
                },
                cancellationToken).ConfigureAwait(false);

            // The model read at the start is decorated and returned.
            this.accountPropertyCalculator.AddProperties(account, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return account;
        }

        /// <summary>
        /// Replaces the compass settings after checking them against the account's license, the
        /// chosen distributor and the compass program. All checks run before the aggregate is
        /// changed, so a failed check writes nothing.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCompassSettingsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            if (command.Request.CompassSettings == null)
            {
                throw new ArgumentNullException(nameof(command.Request.CompassSettings));
            }

            // An empty region id is folded to null, so the region check below treats it as no
            // region chosen rather than as an unknown region.
            if (string.IsNullOrEmpty(command.Request.CompassSettings.RegionId))
            {
                command.Request.CompassSettings.RegionId = null;
            }

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The set holds the program ids of the addons in the account's current license, and
            // the compass program must be among them.
            HashSet<string> accountAddonIds = new HashSet<string>(account.Aggregate.License.Addons.Where(a => a.ProgramIds != null && a.ProgramIds.Any()).SelectMany(a => a.ProgramIds).ToList());
            if (!accountAddonIds.Contains("compass"))
            {
                throw new InvalidOperationException("Must have the Compass Addon to change compass settings.");
            }

            // The distributor must be named. Its lookup supplies the categories and regions
            // checked below.
            RequiredStringValidator.Validate(command.Request.CompassSettings.DistributorId, nameof(command.Request.CompassSettings.DistributorId));
            var distributorGetByIdQuery = new DistributorGetByIdQuery
            {
                Id = command.Request.CompassSettings.DistributorId,
            };

            var distributor = await this.distributorQueryHandler.HandleAsync(distributorGetByIdQuery, cancellationToken).ConfigureAwait(false);

            // Every requested category id must be one of the distributor's category ids, so a
            // distributor without categories rejects any non-empty list. A null or empty list
            // skips the check.
            if (command.Request.CompassSettings.DistributorCategoryIds != null && command.Request.CompassSettings.DistributorCategoryIds.Any())
            {
                HashSet<string> categoryIdHashSet = new HashSet<string>();
                if (distributor.Categories != null && distributor.Categories.Any())
                {
                    categoryIdHashSet.UnionWith(distributor.Categories.Select(c => c.Id));
                }

                foreach (var categoryId in command.Request.CompassSettings.DistributorCategoryIds)
                {
                    if (!categoryIdHashSet.Contains(categoryId))
                    {
                        throw new ObjectNotFoundException($"Cateory {categoryId} in Distributor {distributor.Id} is not found");
                    }
                }
            }

            // A chosen region must exist in the distributor. A distributor with null or empty
            // regions rejects any region id.
            if (command.Request.CompassSettings.RegionId != null)
            {
                if (distributor.Regions == null || !distributor.Regions.Any())
                {
                    throw new ObjectNotFoundException($"Region {command.Request.CompassSettings.RegionId} in Distributor {distributor.Id} is not found");
                }

                if (distributor.Regions.All(r => r.Id != command.Request.CompassSettings.RegionId))
                {
                    throw new ObjectNotFoundException($"Region {command.Request.CompassSettings.RegionId} in Distributor {distributor.Id} is not found");
                }
            }

            // Each excluded questionnaire must appear in the compass program's questionnaire list.
            // The program is queried only when there is something to check.
            if (command.Request.CompassSettings.ExcludedQuestionnaireIds != null && command.Request.CompassSettings.ExcludedQuestionnaireIds.Any())
            {
                var getByIdQuery = new ProgramGetByIdQuery
                {
                    Id = "compass",
                };
                var compassProgram = await this.programQueryHandler.HandleAsync(getByIdQuery, cancellationToken).ConfigureAwait(false);
                foreach (string questionnaireId in command.Request.CompassSettings.ExcludedQuestionnaireIds)
                {
                    if (compassProgram.QuestionnaireIds == null || !compassProgram.QuestionnaireIds.Contains(questionnaireId))
                    {
                        throw new ObjectNotFoundException($"Questionnaire {questionnaireId} does not exist in the compass program");
                    }
                }
            }

            // The request itself is applied, so the aggregate receives the RegionId already folded
            // to null.
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Replaces the advanced food settings. It follows the same pattern as the compass handler,
        /// with the advancedfood program in place of compass and no distributor checks.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeAdvancedFoodSettingsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The set holds the program ids of the addons in the account's current license, and
            // the advancedfood program must be among them.
            HashSet<string> accountAddonIds = new HashSet<string>(account.Aggregate.License.Addons.Where(a => a.ProgramIds != null && a.ProgramIds.Any()).SelectMany(a => a.ProgramIds).ToList());
            if (!accountAddonIds.Contains("advancedfood"))
            {
                throw new InvalidOperationException("Must have the AdvancedFood Addon to change advanced food settings.");
            }

            // Each excluded questionnaire id must belong to the advancedfood program;
            // compassProgram here holds that program.
            if (command.Request.AdvancedFoodSettings.ExcludedQuestionnaireIds != null && command.Request.AdvancedFoodSettings.ExcludedQuestionnaireIds.Any())
            {
                var getByIdQuery = new ProgramGetByIdQuery
                {
                    Id = "advancedfood",
                };
                var compassProgram = await this.programQueryHandler.HandleAsync(getByIdQuery, cancellationToken).ConfigureAwait(false);
                foreach (string questionnaireId in command.Request.AdvancedFoodSettings.ExcludedQuestionnaireIds)
                {
                    if (compassProgram.QuestionnaireIds == null || !compassProgram.QuestionnaireIds.Contains(questionnaireId))
                    {
                        throw new ObjectNotFoundException($"Questionnaire {questionnaireId} does not exist in the advancedfood program");
                    }
                }
            }

            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Validates an optional business profile and then applies the request. With a null
        /// profile, the request is applied without any of these checks.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeBusinessProfileRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            if (command.Request.BusinessProfile != null)
            {
                // Email and phone are optional here. Only non-empty values are normalized in
                // place, unlike account creation, which passes both to the validators
                // unconditionally.
                if (!string.IsNullOrEmpty(command.Request.BusinessProfile.Email))
                {
                    command.Request.BusinessProfile.Email = EmailValidator.NormalizeAndValidate(command.Request.BusinessProfile.Email, nameof(command.Request.BusinessProfile.Email));
                }

                if (!string.IsNullOrEmpty(command.Request.BusinessProfile.Phone))
                {
                    command.Request.BusinessProfile.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.BusinessProfile.Phone);
                }
                // The address is passed to the validator whether or not it is set.
                await this.streetAddressValidator.NormalizeAndValidateAsync(command?.Request?.BusinessProfile?.Address, cancellationToken).ConfigureAwait(false);

                if (command.Request.BusinessProfile.DistributorInfo != null)
                {
                    RequiredStringValidator.Validate(command.Request.BusinessProfile.DistributorInfo.DistributorId, nameof(command.Request.BusinessProfile.DistributorInfo.DistributorId));
                    var distributorGetByIdQuery = new DistributorGetByIdQuery
                    {
                        Id = command.Request.BusinessProfile.DistributorInfo.DistributorId,
                    };

                    var distributor = await this.distributorQueryHandler.HandleAsync(distributorGetByIdQuery, cancellationToken).ConfigureAwait(false);

                    // An empty rank id is folded to null, so it counts as no rank rather than an
                    // unknown rank.
                    if (string.IsNullOrEmpty(command.Request.BusinessProfile.DistributorInfo.RankId))
                    {
                        command.Request.BusinessProfile.DistributorInfo.RankId = null;
                    }

                    // The rank must exist in the distributor. When Ranks is null the left side is
                    // null, and null != false is true, so a rank id against a distributor without
                    // ranks also throws. Example: with Ranks [gold, silver], RankId silver passes,
                    // while RankId bronze, or any RankId with Ranks null, throws.
                    if (command.Request.BusinessProfile.DistributorInfo.RankId != null
                        && distributor.Ranks?.All(r => r.Id != command.Request.BusinessProfile.DistributorInfo.RankId) != false)
                    {
                        throw new ObjectNotFoundException($"Distributors.{distributor.Id}.Ranks.{command.Request.BusinessProfile.DistributorInfo.RankId} not found");
                    }
                }
            }

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Applies the affiliate link request as given; beyond the null request and ETag checks,
        /// nothing in it is validated here.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeAffiliateLinkRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Applies the professional products flag as given after the null request and ETag checks.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeShowProfessionalProductsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLanguageIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
            // The language must exist and be published, and this is checked before the account is
            // loaded.
            await this.ValidateLanguageAsync(command.Request.LanguageId, cancellationToken).ConfigureAwait(false);

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeTimeZoneIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            // The time zone id is checked by ianaTimeZones before loading. Account creation stores
            // its time zone without this check.
            this.ianaTimeZones.ValidateId(command.Request.TimeZoneId);

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Changes how the account is contacted. The rules depend on the preference method, and the
        /// request is applied only after they pass.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCommunicationPreferenceRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            // An email preference must not carry a text verification code.
            if (command.Request.CommunicationPreference.Method == AccountSettingsCommunicationPreferenceMethodEnum.Email && !string.IsNullOrEmpty(command.Request.TextVerificationCode))
            {
                throw new InvalidOperationException("Cannot use text verification code when method is email");
            }

            // A text preference needs a number valid in E.164 form for the US or Canada, plus a
            // verification code. The number is normalized before the token is checked, so the
            // token must match the same normalized form that gets stored.
            if (command.Request.CommunicationPreference.Method == AccountSettingsCommunicationPreferenceMethodEnum.Text)
            {
                command.Request.CommunicationPreference.Text = phoneValidator.NormalizeAndValidateE164(command.Request.CommunicationPreference.Text);
                phoneValidator.ValidateCountry(command.Request.CommunicationPreference.Text, new[] { "US", "CA" });
                if (string.IsNullOrEmpty(command.Request.TextVerificationCode))
                {
                    throw new InvalidOperationException("Text verification code is required when method is text");
                }

                // The token is checked against the number and code using the configured text
                // verification secret; a mismatch stops the change before the account is loaded.
                TextVerificationCodeCalculator.ValidateVerificationToken(new TextVerificationVerifyCodeRequest
                {
                    Text = command.Request.CommunicationPreference.Text,
                    VerificationCode = command.Request.TextVerificationCode,
                }, this.customerPortalConfiguration.TextVerificationSecret);
            }

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;

        }

        /// <summary>
        /// Each distributor entry is validated and normalized in place before the account is
        /// loaded. A null or empty list skips validation and is applied as is.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeDistributorSettingsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            if (command.Request.Distributors != null && command.Request.Distributors.Any())
            {
                foreach (var distributorSetting in command.Request.Distributors)
                {
                    await this.ValidateAccountDistributorSettingWithDistributorAsync(distributorSetting).ConfigureAwait(false);
                }
            }

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Checks one distributor setting against its distributor and blanks empty fields in place.
        /// Because the object belongs to the request, the normalized values are what Apply later
        /// receives.
        /// </summary>
        private async Task ValidateAccountDistributorSettingWithDistributorAsync(AccountSettingsDistributorModel distributorSetting)
        {
            if (distributorSetting == null)
            {
                throw new ArgumentNullException(nameof(distributorSetting));
            }

            RequiredStringValidator.Validate(distributorSetting.Id, nameof(AccountSettingsDistributorModel.Id));
            var distributor = await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery { Id = distributorSetting.Id }).ConfigureAwait(false);
            // Empty strings become null so that both the rule checks below and the applied request
            // treat blank values as not set.
            if (string.IsNullOrEmpty(distributorSetting.CustomReferralUrl))
            {
                distributorSetting.CustomReferralUrl = null;
            }

            if (string.IsNullOrEmpty(distributorSetting.ReferralCode))
            {
                distributorSetting.ReferralCode = null;
            }

            // A referral code is only accepted when the distributor's purchase URL options carry a
            // referral URL template.
            if (distributorSetting.ReferralCode != null)
            {
                if (distributor.PurchaseUrlOptions?.ReferralUrlTemplate == null)
                {
                    throw new InvalidOperationException("Cannot set ReferralCode if the distributor does not allow it.");
                }
            }

            // For the distributor named in distributorJalrezaConfig, the code must also appear in
            // the cached list of referral codes. The match ignores case, so ABC1 matches abc1,
            // while the stored setting keeps the caller's casing.
            if (distributor.Id == this.distributorJalrezaConfig.DistributorId && !string.IsNullOrEmpty(distributorSetting.ReferralCode))
            {
                var jalrezaReferralCodes = await this.jalrezaReferralCodeQueryHandler.HandleAsync(new JalrezaReferralCode.Queries.JalrezaReferralCodeGetAllFromCacheQuery()).ConfigureAwait(false);

                if (!jalrezaReferralCodes.Any(code => code.ToLowerInvariant() == distributorSetting.ReferralCode.ToLowerInvariant()))
                {
                    throw new ObjectNotFoundException("JALREZA Referral Code Not Found").AddToData("JalrezaReferralCodeNotFound", distributorSetting.ReferralCode);
                }
            }

            // A custom referral URL is only accepted when the distributor's purchase URL options
            // exist and allow it.
            if (distributorSetting.CustomReferralUrl != null)
            {
                if (distributor.PurchaseUrlOptions == null || !distributor.PurchaseUrlOptions.AllowCustomReferralUrl)
                {
                    throw new InvalidOperationException("Cannot set CustomReferralUrl if the distributor does not allow it.");
                }
            }
        }

        /// <summary>
        /// Checks that every given distributor id is non-empty and exists, using one unpaged query
        /// for the distinct ids. A null or empty list passes without any query.
        /// </summary>
        private async Task ValidateDistributorIdsAsync(IEnumerable<string> distributorIds)
        {
            if (distributorIds == null || !distributorIds.Any())
            {
                return;
            }

            foreach (string id in distributorIds)
            {
                RequiredStringValidator.Validate(id, "distributorId");
            }

            // Duplicates collapse in the set, so an id given twice is queried and checked once.
            var distributorIdHashSet = new HashSet<string>(distributorIds);
            var distributors = await this.distributorQueryHandler.HandleAsync(new DistributorGetAllQuery {
                Ids = distributorIdHashSet,
                Paged = false,
            }).ConfigureAwait(false);
            // A null Items is treated as no distributors found, so every id then fails.
            var foundDistributorIds = distributors.Items?.Select(d => d.Id).ToList() ?? new List<string>();
            foreach (string distributorId in distributorIdHashSet)
            {
                if (!foundDistributorIds.Contains(distributorId))
                {
                    throw new ObjectNotFoundException($"Distributor {distributorId} not found");
                }
            }
        }

        /// <summary>
        /// Requires a language id that exists and is published; an unpublished language is rejected
        /// with InvalidOperationException.
        /// </summary>
        private async Task ValidateLanguageAsync(string languageId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(languageId, nameof(languageId));
            var getByIdQuery = new LanguageGetByIdQuery
            {
                Id = languageId,
            };
            var language = await this.languageQueryHandler.HandleAsync(getByIdQuery, cancellationToken).ConfigureAwait(false);

            if (!language.Published)
            {
                throw new InvalidOperationException("Cannot set account language id to an a non-published language");
            }
        }

        /// <summary>
        /// Turns a taken code into ObjectAlreadyExistsException.
        /// </summary>
        private async Task ValidateReferralCodeIsAvailiableAsync(string referralCode, CancellationToken cancellationToken = default)
        {
            if (!await this.IsReferralCodeAvailiableAsync(referralCode, cancellationToken).ConfigureAwait(false))
            {
                throw new ObjectAlreadyExistsException($"Referral Code {referralCode} is already in use.");
            }
        }

        /// <summary>
        /// Availability is derived from the lookup by code. A found account means taken,
        /// ObjectNotFoundException means free, and any other exception propagates.
        /// </summary>
        private async Task<bool> IsReferralCodeAvailiableAsync(string referralCode, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(referralCode, nameof(referralCode));
            var getByIdQuery = new AccountGetByReferralCodeQuery
            {
                ReferralCode = referralCode,
            };
            try
            {
                await this.accountQueryHandler.HandleAsync(getByIdQuery, cancellationToken).ConfigureAwait(false);
                return false;
            }
            catch (ObjectNotFoundException)
            {
                return true;
            }
        }

        /// <summary>
        /// Applies the remote account archived change after the null request and ETag checks, with
        /// no further validation here.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeRemoteAccountArchivedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Applies the remote account addition after the null request and ETag checks, with no
        /// further validation here.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountAddRemoteAccountRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Sets a caller-chosen referral code. The code is lowercased, limited to lower-case
        /// letters and digits with at most 20 characters, and must not be held by another account.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeReferralCodeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
            RequiredStringValidator.Validate(command.Request.ReferralCode, nameof(AccountChangeReferralCodeRequest.ReferralCode));
            // The code is lowercased before the pattern check, so upper-case input such as AB12 is
            // accepted and stored as ab12.
            command.Request.ReferralCode = command.Request.ReferralCode.ToLowerInvariant();
            var validCodeRegex = new Regex("^[a-z0-9]*$");
            if (!validCodeRegex.IsMatch(command.Request.ReferralCode))
            {
                throw new ArgumentException("ReferralCode cannot be have characters other than lower case letters and numbers");
            }

            // Length is measured after lowercasing: 20 characters pass and 21 fail.
            if (command.Request.ReferralCode.Length > 20)
            {
                throw new ArgumentException("ReferralCode cannot be longer than 20 characters");
            }

            var account = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The availability check is skipped when the code equals the account's current one,
            // because the lookup would find this same account and report the code as taken.
            if (account.Aggregate.ReferralCode == null || command.Request.ReferralCode != account.Aggregate.ReferralCode)
            {
                await this.ValidateReferralCodeIsAvailiableAsync(command.Request.ReferralCode, cancellationToken).ConfigureAwait(false);
            }

            account.Aggregate.Apply(command.Request);

            AccountModel accountModel = await this.accountRepository.UpdateAsync(account, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            this.accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

            return accountModel;
        }

        /// <summary>
        /// Sends an empty role update request for the user, with no creating user id. A null or
        /// empty user id skips the call.
        /// </summary>
        private async Task UpdateUserRoles(string userId, CancellationToken cancellationToken = default)
        {
            if (!string.IsNullOrEmpty(userId))
            {
                await this.userCommandHandler.HandleAsync(new UserCommand<UserUpdateRolesRequest>(new UserIdentifier(userId), new UserUpdateRolesRequest(), null), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sets the customer id with a retry loop. If the id is already set, nothing is written.
        /// Otherwise up to five load, apply and update attempts are made, and after each conflict
        /// the current state is checked again so a competing write of the same value counts as
        /// success.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCustomerIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Only the account id is required here; unlike the other change handlers, no ETag is
            // demanded.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var accountGetByIdQuery = new AccountGetByIdQuery
            {
                Id = command.Identifier.Id,
            };
            var account = await this.accountQueryHandler.HandleAsync(accountGetByIdQuery, cancellationToken).ConfigureAwait(false);

            // When the id is already set, this early return hands back the queried model without
            // the AddProperties step used on the write path.
            if (account.CustomerId == command.Request.CustomerId)
            {
                return account;
            }

            int insertTries = 0;
            while (true)
            {
                // Each attempt reloads the aggregate, so the change is applied to the latest
                // stored version rather than to the one that conflicted.
                var accountAggregateWithMetadata = await this.accountRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

                accountAggregateWithMetadata.Aggregate.Apply(command.Request);

                try
                {
                    account = await this.accountRepository.UpdateAsync(accountAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

                    this.accountPropertyCalculator.AddProperties(account, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);

                    return account;
                }
                catch (OptimisticConcurrencyException)
                {
                    // Conflicts are counted: conflicts on attempts 1 to 4 retry after a one-second
                    // wait, and the fifth conflict rethrows. That allows at most five updates and
                    // four waits.
                    insertTries++;
                    if (insertTries >= 5)
                    {
                        throw;
                    }

                    // If a competing write has already set the wanted customer id, the re-read
                    // model is returned and no further attempt is made.
                    account = await this.accountQueryHandler.HandleAsync(accountGetByIdQuery, cancellationToken).ConfigureAwait(false);
                    if (account.CustomerId == command.Request.CustomerId)
                    {
                        return account;
                    }

                    // Cancellation during the wait ends the loop with the cancellation exception
                    // of the token.
                    await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}
