/*
 * Derives an invitation token by MD5-hashing the associate id joined with a secret, and checks a
 * supplied token by recomputing it and comparing the two.
 */
using Bratalor.Insights.Cloud.Domain.Common;

// ReSharper disable once CheckNamespace
namespace Bratalor.Insights.Cloud.Domain.Associate
{
    public static class AssociateInvitationTokenCalculator
    {
        public static string Calculate(string associateId, string secret)
        {
            if (associateId == null)
            {
                throw new System.ArgumentNullException(nameof(associateId));
            }

            // The dot separates id and secret in the hash input; a null secret concatenates as
            // empty, so only a null associateId is rejected.
            string inputString = associateId + "." + secret;
            string md5Hash = Md5Hasher.GetHash(inputString);

            return md5Hash.ToLowerInvariant();
        }


        public static bool IsValidToken(string associateId, string confirmationToken, string secret)
        {
            string calculatedToken = Calculate(associateId, secret);
            // Case is ignored, so an upper-case token still matches the lower-cased calculated
            // one.
            return string.Equals(calculatedToken, confirmationToken, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
