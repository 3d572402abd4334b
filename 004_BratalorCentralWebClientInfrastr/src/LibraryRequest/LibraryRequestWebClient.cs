/*
 * Sends library requests to a remote HTTP API: it lists doses and genders as plain strings,
 * creates items and services, and uploads an item image as a file. Each handler makes exactly one
 * call on a shared inner client built from the injected HttpClient. Every exception, cancellation
 * included, is rethrown after the base class's domainExceptionMapper maps it.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Queries;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Models;
using Bratalor.Central.WebClient.Domain.LibraryRequest;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Linq;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.LibraryRequest
{
    public class LibraryRequestWebClient : BaseWebClient, ILibraryRequestWebClient
    {
        /// <summary>
        /// Readonly and set only in the constructor, so every handler uses the same client
        /// instance.
        /// </summary>
        private readonly LibraryRequestsClient autoWebClient;

        public LibraryRequestWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new LibraryRequestsClient(httpClient);
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<IEnumerable<string>> HandleAsync(LibraryRequestDoseGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Paging values are sent, but no continuation-token header is read. The caller
                // therefore receives only the strings in this response and cannot ask for the next
                // page through this method.
                var response = await this.autoWebClient.GetAllDosesAsync(
                    maxItemCount: query?.PageParameters?.MaxItemCount,
                    continuationToken: query?.PageParameters?.ContinuationToken,
                    cancellationToken
				).ConfigureAwait(false);

				// ToList copies the result into a new List, so callers get a list detached from
				// the response object.
				return response.Result.ToList();
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }
        public async Task<IEnumerable<string>> HandleAsync(LibraryRequestGenderGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Uses the same paging shape as the doses call and likewise returns only this
                // response's items.
                var response = await this.autoWebClient.GetAllGendersAsync(
                    maxItemCount: query?.PageParameters?.MaxItemCount,
                    continuationToken: query?.PageParameters?.ContinuationToken,
                    cancellationToken
				).ConfigureAwait(false);

				return response.Result.ToList();
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

		public async Task HandleAsync(LibraryRequestCommand<LibraryRequestItemCreateRequest> command, CancellationToken cancellationToken = default)
		{
			try
			{
				// Only Request.Item is sent and nothing is returned; command and Request must be
				// non-null.
				await this.autoWebClient.CreateItemAsync(command.Request.Item, cancellationToken).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw this.domainExceptionMapper.Map(ex);
			}
		}

		public async Task HandleAsync(LibraryRequestCommand<LibraryRequestServiceCreateRequest> command, CancellationToken cancellationToken = default)
		{
			try
			{
				// Mirrors the item create but sends Request.Item to the service endpoint.
				await this.autoWebClient.CreateServiceAsync(command.Request.Item, cancellationToken).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw this.domainExceptionMapper.Map(ex);
			}
		}

		public async Task<LibraryRequestItemUploadImageResponseModel> HandleAsync(LibraryRequestCommand<LibraryRequestItemUploadImageRequest> command, CancellationToken cancellationToken = default)
		{
			try
			{
				// The file's stream, name and content type are wrapped in a FileParameter. The
				// stream is read during this call, so it must stay open and readable until the
				// await completes.
				var response = await this.autoWebClient.UploadItemImageAsync(new FileParameter(command.Request.File.Stream, command.Request.File.FileName, command.Request.File.ContentType), cancellationToken).ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
			{
				throw this.domainExceptionMapper.Map(ex);
			}
		}
	}
}
