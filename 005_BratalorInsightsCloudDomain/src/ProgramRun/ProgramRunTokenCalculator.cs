/*
 * Derives a run token by joining the account id, run id and key into one string and hashing it, so
 * equal inputs give the same token.
 */
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun
{
    public static class ProgramRunTokenCalculator
    {
        public static string Calculate(ProgramRunIdentifier programRunIdentifier, string key)
        {
            return Calculate(programRunIdentifier.AccountId, programRunIdentifier.Id, key);
        }

        public static string Calculate(string accountId, string programRunId, string key)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(programRunId, nameof(programRunId));

            // For account "a1", run "r7" and key "k", the hashed input is "a1.r7.k".
            var toEncrypt = $"{accountId}.{programRunId}.{key}";
            var hash = Md5Hasher.GetHash(toEncrypt);
            // Lowercasing lets tokens be compared as plain strings whatever case the hasher
            // returns.
            return hash.ToLowerInvariant();
        }
    }
}
