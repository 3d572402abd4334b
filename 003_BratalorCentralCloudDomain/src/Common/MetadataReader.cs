/*
 * Fetches Chargify metadata records for customers or subscriptions through the injected web client
 * and reads typed values from them. The fetch methods send ids in batches and follow continuation
 * tokens, returning one flat list that covers every requested resource. The single-resource
 * methods then narrow that list to the one id. The typed getters all start from
 * GetStringFromMetadata's lookup by exact name, then parse the string, and return null or a
 * default when the value is missing or cannot be parsed.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common
{
    public class MetadataReader
    {
        private readonly Bratalor.Chargify.Domain.Metadata.IMetadataWebClient metadataWebClient;

        public MetadataReader(Bratalor.Chargify.Domain.Metadata.IMetadataWebClient metadataWebClient)
        {
            this.metadataWebClient = metadataWebClient;
        }

        /// <summary>
        /// Reuses the batch path with a one-element list, then keeps only the records whose
        /// ResourceId matches.
        /// </summary>
        public async Task<IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel>> GetAllMetadataForCustomerAsync(long customerId)
        {
            var metadatas = await GetAllMetadataForCustomersAsync(new List<long> { customerId }).ConfigureAwait(false);

            return this.FilterMetadataForResource(customerId, metadatas);
        }

        public async Task<IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel>> GetAllMetadataForSubscriptionAsync(long subscriptionId)
        {
            var metadatas = await GetAllMetadataForSubscriptionsAsync(new List<long> { subscriptionId }).ConfigureAwait(false);

            return this.FilterMetadataForResource(subscriptionId, metadatas);
        }

        public async Task<IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel>> GetAllMetadataForCustomersAsync(IEnumerable<long> customerIds)
        {
            // The resource type string is passed straight into the query's ResourceType.
            return await GetAllMetadataAsync(customerIds, "customers").ConfigureAwait(false);
        }

        public async Task<IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel>> GetAllMetadataForSubscriptionsAsync(IEnumerable<long> subscriptionIds)
        {
            return await GetAllMetadataAsync(subscriptionIds, "subscriptions").ConfigureAwait(false);
        }

        /// <summary>
        /// Null or empty ids return an empty list without calling the client.
        /// </summary>
        private async Task<IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel>> GetAllMetadataAsync(IEnumerable<long> resourceIds, string resourceType)
        {
            var all = new List<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel>();

            if (resourceIds == null || !resourceIds.Any())
            {
                return all;
            };

            // Ids go out in chunks of ChunkBy(50). Each chunk's pages are followed until the token
            // is null, and the token is reset per chunk so a token is never sent with a different
            // id set.
            var idChunks = resourceIds.ChunkBy(50); // The mamimum items chargify lets you lookup for metadata is 50
            foreach (var idChunk in idChunks)
            {
                string continuationToken = null;
                while (true)
                {
                    var result = await metadataWebClient.HandleAsync(new Bratalor.Chargify.Domain.Metadata.Queries.MetadataGetAllQuery
                    {
                        ResourceType = resourceType,
                        ResourceIds = idChunk,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel { ContinuationToken = continuationToken }
                    }).ConfigureAwait(false);

                    if (result.Items != null && result.Items.Any())
                    {
                        all.AddRange(result.Items);
                    }

                    if (result.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = result.ContinuationToken;
                }
            }

            return all;
        }

        /// <summary>
        /// Returns a new list of records for one resource id. Null or empty input gives an empty
        /// list, not null.
        /// </summary>
        public IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> FilterMetadataForResource(long resourceId, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadatas)
        {
            if (metadatas == null || !metadatas.Any())
            {
                return new List<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel>();
            }

            return metadatas.Where(m => m.ResourceId == resourceId).ToList();
        }

        /// <summary>
        /// Matches the name exactly and case-sensitively. No match gives null. SingleOrDefault
        /// throws InvalidOperationException if two records share the name.
        /// </summary>
        public string GetStringFromMetadata(string name, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadatas)
        {
            if (metadatas == null || !metadatas.Any())
            {
                return null;
            }

            return metadatas.SingleOrDefault(m => m.Name == name)?.Value;
        }

        /// <summary>
        /// Splits the value on commas, trims each piece and drops blank ones. For example, "a, ,b "
        /// gives ["a","b"]. A value made only of commas and spaces gives null.
        /// </summary>
        public IEnumerable<string> GetIEnumerableStringFromMetadata(string name, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadatas)
        {
            var commaSeparatedString = GetStringFromMetadata(name, metadatas);
            if (string.IsNullOrEmpty(commaSeparatedString))
            {
                return null;
            }

            var values = commaSeparatedString.Split(',', StringSplitOptions.RemoveEmptyEntries);
            if (values.Length == 0)
            {
                return null;
            }

            var strings = values.Where(s => !string.IsNullOrEmpty(s))
                                .Select(s => s.Trim())
                                .Where(s => !string.IsNullOrEmpty(s))
                                .ToList();

            if (!strings.Any())
            {
                return null;    
            }

            return strings;
        }

        /// <summary>
        /// Parses with DateTime.TryParse under the current culture and wraps the result in a
        /// DateModel. A missing or unparsable value gives null.
        /// </summary>
        public DateModel GetDate(string name, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadatas)
        {
            var dateAsString = GetStringFromMetadata(name, metadatas);
            if (string.IsNullOrEmpty(dateAsString))
            {
                return null;
            }

            if (DateTime.TryParse(dateAsString, out var date))
            {
                return new DateModel(date);
            }

            return null;
        }

        /// <summary>
        /// Accepts "true" or "false" in any case through bool.TryParse, then "yes" or "no" in any
        /// case. Anything else, or a missing value, returns defaultValue, so "YES" gives true and
        /// "1" gives the default.
        /// </summary>
        public bool GetBoolFromMetadata(string name, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadatas, bool defaultValue = false)
        {
            var metadataValue = GetStringFromMetadata(name, metadatas);
            if (string.IsNullOrEmpty(metadataValue))
            {
                return defaultValue;
            }

            if (bool.TryParse(metadataValue, out var b))
            {
                return b;
            }

            switch (metadataValue.ToLower())
            {
                case "yes":
                    return true;
                case "no":
                    return false;
            }

            return defaultValue;
        }

        /// <summary>
        /// A missing or unparsable value gives null, and so does a non-integer such as "12.0".
        /// </summary>
        public int? GetIntFromMetadata(string name, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadataForCustomer)
        {
            var metadataValue = GetStringFromMetadata(name, metadataForCustomer);
            if (string.IsNullOrEmpty(metadataValue))
            {
                return null;
            }

            if (int.TryParse(metadataValue, out var i))
            {
                return i;
            }

            return null;
        }

        /// <summary>
        /// Strips "$" and "€" before parsing, so "$12.50" gives 12.50. A value that was only "$"
        /// becomes empty and gives null. Other currency symbols are left in place, so the parse
        /// fails and the result is null.
        /// </summary>
        public decimal? GetDecimalFromMetadataIgnoringCurrencySymbols(string name, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadataForCustomer)
        {
            var metadataValue = GetStringFromMetadata(name, metadataForCustomer);
            if (string.IsNullOrEmpty(metadataValue))
            {
                return null;
            }

            metadataValue = metadataValue.Replace("$", "");
            metadataValue = metadataValue.Replace("€", "");

            if (string.IsNullOrEmpty(metadataValue))
            {
                return null;
            }

            if (decimal.TryParse(metadataValue, out var d))
            {
                return d;
            }

            return null;
        }

        /// <summary>
        /// The same as above but without stripping symbols, so "$5" gives null.
        /// </summary>
        public decimal? GetDecimalFromMetadata(string name, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadataForCustomer)
        {
            var metadataValue = GetStringFromMetadata(name, metadataForCustomer);
            if (string.IsNullOrEmpty(metadataValue))
            {
                return null;
            }

            if (decimal.TryParse(metadataValue, out var d))
            {
                return d;
            }

            return null;
        }

        /// <summary>
        /// Parses the string and then relabels the result's Kind as Utc without converting it. A
        /// value parsed as 14:00 stays 14:00, and only its Kind changes.
        /// </summary>
        public DateTime? GetDateTime(string dateAsString)
        {
            if (string.IsNullOrEmpty(dateAsString))
            {
                return null;
            }

            if (DateTime.TryParse(dateAsString, out var result))
            {
                return DateTime.SpecifyKind(result, DateTimeKind.Utc);
            }

            return null;
        }

        /// <summary>
        /// Looks up the named string and hands it to GetDateTime, so it follows the same parsing
        /// and Utc relabeling rules.
        /// </summary>
        public DateTime? GetDateTimeFromMetadata(string name, IEnumerable<Bratalor.Chargify.Domain.Metadata.Models.MetadataModel> metadataForCustomer)
        {
            var dateTimeAsString = GetStringFromMetadata(name, metadataForCustomer);
            if (string.IsNullOrEmpty(dateTimeAsString))
            {
                return null;
            }

            return GetDateTime(dateTimeAsString);
        }
    }
}
