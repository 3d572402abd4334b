/*
 * Adapts subscription queries and commands to HTTP calls through one SubscriptionsClient created
 * over the injected HttpClient. The static type of the query or SubscriptionCommand<T> selects the
 * HandleAsync overload. That overload copies the subscription id and, where needed, the request or
 * one of its fields into the client call. It returns the response's Result, or nothing for the
 * three Task-only commands. The list query also lifts a continuation token from the response
 * headers so callers can page. In every overload, any exception raised inside the try block goes
 * to the base class's domainExceptionMapper, and the mapped exception is thrown in its place.
 */
using Bratalor.Central.Cloud.Domain.Subscription.Commands;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Central.WebClient.Domain.Subscription;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;
using SubscriptionChangePaymentProfileRequest = Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests.SubscriptionChangePaymentProfileRequest;
using SubscriptionReactivateRequest = Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests.SubscriptionReactivateRequest;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

#pragma warning disable  CS1591 
#pragma warning disable  MA0048 // file name must match type name
namespace Bratalor.Central.WebClient.Infrastructure.Subscription
{
     public class SubscriptionWebClient: BaseWebClient, ISubscriptionWebClient
	    { 
            /// <summary>
            /// Created once in the constructor and shared by every handler. It carries the
            /// serializer settings configured there.
            /// </summary>
            private SubscriptionsClient autoWebClient;

             public SubscriptionWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames): base(assemblyNames)
              {
                    autoWebClient = new SubscriptionsClient(httpClient);
                    // Only the enum converter is added here, so enums are written and read as
                    // their names rather than numbers.
                    autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
#pragma warning restore S4039
              }
            /// <summary>
            /// The null-forgiving operator on Result performs no check, so a null Result is
            /// returned to the caller as null.
            /// </summary>
            public async Task<SubscriptionModel> HandleAsync(SubscriptionGetByIdQuery query, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.GetByIdAsync( query.Id, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Returns a single page. Items holds the decoded body, and ContinuationToken holds the
            /// continuation-token response header. The caller puts that token into
            /// PageParameters.ContinuationToken to fetch the next page.
            /// </summary>
            public async Task<PagedResult<SubscriptionModel>> HandleAsync(SubscriptionGetAllQuery query, CancellationToken cancellationToken = default)
            {
                try {
                    // Arguments are positional and must keep this order to line up with the client
                    // method. Each ?. chain yields null when the query or the property is null, so
                    // an absent filter is sent as null. Sort and SortDirection are sent as the
                    // text from their ToString.
                    var result = await autoWebClient.GetAllAsync(query?.CustomerId, query?.CreatedOnOrAfter, query?.CreatedBefore, query?.ModifiedOnOrAfter, query?.ModifiedBefore, query?.Sort?.ToString(), query?.SortDirection?.ToString(), query?.SoftwareProductId, query?.Status, query?.SearchText, query?.LibraryName, query?.ShippingStatus, query?.IsDemoOnly, query?.TerminatedOnly, query?.LicenseErrorOnly, query?.WaitingOnCredentialsOnly, query?.WaitingOnPrescriptionOnly, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                     // The token is read from result.Headers, so it travels outside the decoded
                     // body.
                     return new PagedResult<SubscriptionModel>
                     {
                        Items = result.Result,
                        ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token")
                     };
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
			
			/// <summary>
			/// Forwards only CustomerId and Terminated. With a null query, both are sent as null.
			/// </summary>
			public async Task<IEnumerable<SubscriptionWithMetadataModel>> HandleAsync(SubscriptionGetAllWithMetadataQuery query,  CancellationToken cancellationToken = default)
			{
			    try {
                    var result = await autoWebClient.GetAllWithMetadataAsync(query?.CustomerId, query?.Terminated, cancellationToken).ConfigureAwait(false);
                    return result.Result!;
				} catch(System.Exception ex) {
					throw domainExceptionMapper.Map(ex);
				}
			}
			
			/// <summary>
			/// Takes a single id like the plain get-by-id handler, but calls the client's
			/// with-details method and returns SubscriptionWithDetailsModel.
			/// </summary>
			public async Task<SubscriptionWithDetailsModel> HandleAsync(SubscriptionGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
			{
			    try {
				    var result = await autoWebClient.GetByIdWithDetailsAsync(query.Id, cancellationToken).ConfigureAwait(false);
                    return result.Result!;
				} catch(System.Exception ex) {
					throw domainExceptionMapper.Map(ex);
				}
			}
			
            /// <summary>
            /// Command handlers take the target id from command.Identifier.Id through ?., so a
            /// missing identifier yields a null id. Here the whole Request object goes to the
            /// client as the second argument.
            /// </summary>
            public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentProfileRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.ChangePaymentProfileAsync( command?.Identifier?.Id,  command.Request, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Release calls send only the id; the request type serves just to select this
            /// overload. The result is the CompassLicenseModel from the Cloud.Domain CompassLicense
            /// namespace.
            /// </summary>
            public async Task<Cloud.Domain.CompassLicense.Models.CompassLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseCompassLicenseRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.ReleaseCompassLicenseAsync( command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Same id-only pattern for the Pro license, returning ProLicenseModel.
            /// </summary>
            public async Task<Cloud.Domain.ProLicense.Models.ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicenseRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.ReleaseProLicenseAsync( command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Differs from the previous overload only in the request type that selects it and in
            /// calling ReleaseProLicense2Async.
            /// </summary>
            public async Task<Cloud.Domain.ProLicense.Models.ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicense2Request> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.ReleaseProLicense2Async( command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Only ReoccurringAddonId is taken from the request, so no other request field is
            /// sent. The preview returns its own response type rather than SubscriptionModel.
            /// </summary>
            public async Task<SubscriptionPreviewAddReoccurringAddonResponse> HandleAsync(SubscriptionCommand<SubscriptionPreviewAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.PreviewAddReoccurringAddonAsync( command?.Identifier?.Id,  command.Request.ReoccurringAddonId, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Add and remove take the same two arguments as the preview but return a
            /// SubscriptionModel.
            /// </summary>
            public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.AddReoccurringAddonAsync( command?.Identifier?.Id,  command.Request.ReoccurringAddonId, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Sends only the id and ReoccurringAddonId, as with add.
            /// </summary>
            public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionRemoveReoccurringAddonRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.RemoveReoccurringAddonAsync( command?.Identifier?.Id,  command.Request.ReoccurringAddonId, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Sends the full request, like the payment-profile and billing-date changes.
            /// </summary>
            public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCancelRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.CancelAsync( command?.Identifier?.Id,  command.Request, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Passes the full request and returns SubscriptionUpgradeResponseModel instead of
            /// SubscriptionModel.
            /// </summary>
            public async Task<SubscriptionUpgradeResponseModel> HandleAsync(SubscriptionCommand<SubscriptionUpgradeRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.UpgradeAsync( command?.Identifier?.Id,  command.Request, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Needs no request data: only the id is sent, as with reactivate.
            /// </summary>
            public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCancelDelayedCancellationRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.CancelDelayedCancellationAsync( command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// The request type here is the aliased Cloud.Domain SubscriptionReactivateRequest,
            /// used only to select this overload.
            /// </summary>
            public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionReactivateRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.ReactivateAsync( command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Passes the full request together with the id and returns Result like the other
            /// model-returning handlers.
            /// </summary>
            public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentNextBillingDateRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.ChangePaymentNextBillingDateAsync( command?.Identifier?.Id,  command.Request, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
#pragma warning disable S4144
            /// <summary>
            /// The last three handlers return a plain Task. The client call is awaited inside the
            /// try, so its exceptions are caught and mapped, and no response value is read.
            /// </summary>
            public async Task HandleAsync(SubscriptionCommand<SubscriptionChangeInsightsLibraryRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    await autoWebClient.ChangeInsightsLibraryAsync( command?.Identifier?.Id,  command.Request, cancellationToken).ConfigureAwait(false);
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Sends the id and the whole request, and completes when the client call completes.
            /// </summary>
            public async Task HandleAsync(SubscriptionCommand<SubscriptionChangeSplitComboRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    await autoWebClient.ChangeSplitComboAsync( command?.Identifier?.Id,  command.Request, cancellationToken).ConfigureAwait(false);
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Same Task-only pattern for the referral change.
            /// </summary>
            public async Task HandleAsync(SubscriptionCommand<SubscriptionChangeReferralRequest> command, CancellationToken cancellationToken = default)
            {
                try {
                    await autoWebClient.ChangeReferralAsync( command?.Identifier?.Id,  command.Request, cancellationToken).ConfigureAwait(false);
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
		 }
}



#pragma warning restore  CS1591
#pragma warning restore  MA0048 // file name must match type name
