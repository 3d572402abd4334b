/*
 * Turns an AccountModel into summary models, with an optional page of program runs and a has-more
 * flag. The license is converted by the AccountLicenseModel overload of Map. Every Map overload
 * returns null for null input. Both account overloads take the name from GetAccountDisplayName.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Account
{
    public static class AccountMapper
    {
        public static AccountSummaryWithProgramRunsModel Map(
            AccountModel account,
            IEnumerable<ProgramRunWithProgramNameModel> programRuns,
            bool hasMoreProgramRuns)
        {
            if (account == null)
            {
                return null;
            }

            // hasMoreProgramRuns and the runs are passed through as given; nothing here counts or
            // checks them.
            return new AccountSummaryWithProgramRunsModel
            {
                Id = account.Id,
                Name = AccountMapper.GetAccountDisplayName(account),
                BusinessProfile = account.BusinessProfile,
                MasterClientInfo = account.MasterClientInfo,
                License = Map(account.License),
                ProgramRuns = programRuns,
                HasMoreProgramRuns = hasMoreProgramRuns
            };
        }

        public static AccountSummaryModel Map(AccountModel account)
        {
            if (account == null)
            {
                return null;
            }

            return new AccountSummaryModel
            {
                Id = account.Id,
                Name = AccountMapper.GetAccountDisplayName(account),
                BusinessProfile = account.BusinessProfile,
                MasterClientInfo = account.MasterClientInfo,
                License = Map(account.License)
            };
        }

        /// <summary>
        /// Both account overloads call this; a null license leaves their License property null
        /// instead of failing.
        /// </summary>
        public static AccountLicenseSummaryModel Map(AccountLicenseModel license)
        {
            if (license == null)
            {
                return null;
            }

            return new AccountLicenseSummaryModel
            {
                Status = license.Status,
                IsProfessional = license.IsProfessional,
                ProgramIds = license.ProgramIds,
                FeatureIds = license.FeatureIds
            };
        }

        /// <summary>
        /// Prefers the business profile name and falls back to the account's own Name only when
        /// that name is null or empty. account must be non-null; the Map overloads check this
        /// before calling.
        /// </summary>
        public static string GetAccountDisplayName(AccountModel account)
        {
            if (!string.IsNullOrEmpty(account.BusinessProfile?.Name))
            {
                return account.BusinessProfile.Name;
            }

            return account.Name;
        }
    }
}
