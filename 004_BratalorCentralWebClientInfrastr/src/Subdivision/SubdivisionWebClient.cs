/*
 * Adapts subdivision lookups to HTTP calls. Each HandleAsync overload reads the ids or name from
 * its query and calls the matching method on one SubdivisionsClient, which is built over the
 * injected HttpClient. It then returns the response's Result. Any exception raised inside the try
 * block is passed to the base class's domainExceptionMapper, and whatever Map returns is thrown
 * instead. Serializer converters are attached in the constructor, before any request can be made.
 */
using Bratalor.Address.Domain.Subdivision.Commands;
using Bratalor.Address.Domain.Subdivision.Commands.Requests;
using Bratalor.Address.Domain.Subdivision.Models;
using Bratalor.Address.Domain.Subdivision.Queries;
using Bratalor.Central.WebClient.Domain.Subdivision;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

#pragma warning disable  CS1591 
#pragma warning disable  MA0048 // file name must match type name
namespace Bratalor.Central.WebClient.Infrastructure.Subdivision
{
     public class SubdivisionWebClient: BaseWebClient, ISubdivisionWebClient
	    { 
            private SubdivisionsClient autoWebClient;

             /// <summary>
             /// The generated client and its JSON settings are set up once per instance. Both
             /// converters apply to every later call, and StringEnumConverter makes enum values
             /// travel as their names rather than numbers.
             /// </summary>
             public SubdivisionWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames): base(assemblyNames)
              {
                    autoWebClient = new SubdivisionsClient(httpClient);
                    autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
                    autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
#pragma warning restore S4039
              }
            /// <summary>
            /// CountryId and Id are passed positionally in that order. The null-forgiving operator
            /// on Result only silences the compiler, so a null Result reaches the caller as null.
            /// </summary>
            public async Task<SubdivisionModel> HandleAsync(SubdivisionGetByIdQuery query, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.GetByIdAsync( query.CountryId,  query.Id, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
            /// <summary>
            /// Name is read through ?., so it is sent as null when absent.
            /// </summary>
            public async Task<IEnumerable<SubdivisionModel>> HandleAsync(SubdivisionGetAllQuery query, CancellationToken cancellationToken = default)
            {
                try {
                    var result = await autoWebClient.GetAllAsync( query.CountryId,  query?.Name, cancellationToken).ConfigureAwait(false);
                     return result.Result!;
                    }
                        catch (System.Exception ex) {
                       throw domainExceptionMapper.Map(ex);} 
            }
		 }
}



#pragma warning restore  CS1591
#pragma warning restore  MA0048 // file name must match type name
