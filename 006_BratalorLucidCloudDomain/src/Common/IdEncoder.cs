/*
 * Turns ids into URL-safe segments and back, running RequiredStringValidator on the input first.
 * WebUtility.UrlEncode leaves dots unchanged, so they are also escaped to %2E; for example "a.b c"
 * becomes "a%2Eb+c".
 */
using ZettaVision.CloudCore.Domain;
using System;
using System.Net;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class IdEncoder
    {
        public static string Encode(string id)
        {
            RequiredStringValidator.Validate(id, nameof(id));

            return WebUtility.UrlEncode(id).Replace(".", "%2E");
        }

        public static string Decode(string encodedId)
        {
            RequiredStringValidator.Validate(encodedId, nameof(encodedId));

            encodedId = encodedId.Replace("%2E", ".");
            return WebUtility.UrlDecode(encodedId);
        }
    }
}
