/*
 * Turns email template queries and commands into calls on an inner EmailTemplatesClient. These
 * cover reads by id, by id and version, and as a paged list, plus the add, change, archive,
 * populate and send commands. The argument type picks the HandleAsync overload, and each overload
 * returns the response's Result directly. Every command sends the identifier's id, and all but add
 * also send its ETag. Any failure is rethrown as whatever the inherited domain exception mapper
 * returns. Because the class also implements the query and command handler interfaces, one
 * instance can serve wherever either interface is expected.
 */
namespace Bratalor.Central.WebClient.Infrastructure.EmailTemplate
{
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
    using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
    using Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;
    using Bratalor.Central.WebClient.Domain.EmailTemplate;
    using Bratalor.Central.WebClient.Infrastructure.Common;
    using ZettaVision.CloudCore.Domain;


    public class EmailTemplateWebClient : BaseWebClient, IEmailTemplateWebClient, IEmailTemplateQueryHandler, IEmailTemplateCommandHandler
    {
        /// <summary>
        /// Built once in the constructor and shared by every call on this instance.
        /// </summary>
        private readonly EmailTemplatesClient autoWebClient;

        public EmailTemplateWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new EmailTemplatesClient(httpClient);

            // Only the enum converter is added, so enums go over the wire as names. This client
            // gets no aggregate event converter.
            autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }

        /// <summary>
        /// The cancellation token has no default in this class, so every caller must pass one, even
        /// if it is only CancellationToken.None.
        /// </summary>
        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken)
        {
            try
            {
                return (await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception updException)
            {
                // Every exception is caught here, cancellation included, and the mapper's result
                // is thrown in place of the original.
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken)
        {
            try
            {
                // The id and the Version of the query go in a single call.
                return (await autoWebClient.GetByIdAndVersionAsync(query.Id, query.Version, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken)
        {
            try
            {
                // The Archived filter and both paging values are sent as they stand, so any of
                // them may be null.
                var response = await autoWebClient.GetAllAsync(query?.Archived, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                var results = new PagedResult<EmailTemplateModel>
                {
                    Items = response.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
                };

                return results;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateAddRequest> command, CancellationToken cancellationToken)
        {
            try
            {
                // Add sends the id and the request body but no ETag.
                return (await autoWebClient.AddAsync(command?.Identifier?.Id, command?.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeRequest> command, CancellationToken cancellationToken)
        {
            try
            {
                // Change sends the id, the ETag and the request together.
                return (await autoWebClient.ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<PopulatedEmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest> command, CancellationToken cancellationToken)
        {
            try
            {
                // The result is a PopulatedEmailTemplateModel, not the stored template model.
                return (await autoWebClient.CreatePopulatedEmailTemplateAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<EmailTemplateSendResponseModel> HandleAsync(EmailTemplateCommand<EmailTemplateSendRequest> command, CancellationToken cancellationToken)
        {
            try
            {
                // Sending returns an EmailTemplateSendResponseModel taken from the response's
                // Result, not the template.
                return (await autoWebClient.SendAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }
        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeArchivedRequest> command, CancellationToken cancellationToken)
        {
            try
            {
                // Changing the archived state returns the template model taken from the response.
                return (await autoWebClient.ChangeArchivedAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }
    }
}
