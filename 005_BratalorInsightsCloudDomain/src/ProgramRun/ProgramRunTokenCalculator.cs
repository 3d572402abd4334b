using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun
{
    /// <summary>
    /// Derives a fixed token for a program run, so the same account and run id always give the same
    /// result.
    /// </summary>
    public static class ProgramRunTokenCalculator
    {
        public static string Calculate(ProgramRunIdentifier programRunIdentifier)
        {
            return Calculate(programRunIdentifier.AccountId, programRunIdentifier.Id);
        }

        public static string Calculate(string accountId, string programRunId)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(programRunId, nameof(programRunId));

            var key = "<program-run-token-key>";
            var toEncrypt = $"{accountId}.{programRunId}.{key}";
            var hash = Md5Hasher.GetHash(toEncrypt);
            // Lowercasing makes the token compare the same whatever case Md5Hasher returns.
            return hash.ToLowerInvariant();
        }
    }
}
