/*
 * Gathers the sequences for a client scans view: remote accounts, programs, available programs,
 * received and sent invites, and run history. The invites and history are all ProgramRunModel
 * sequences. No field is validated, so any of them may be null.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientScansPageModel
    {
        public IEnumerable<AccountSummaryModel> RemoteAccounts { get; set; }

        public IEnumerable<ProgramModel> Programs { get; set; }

        public IEnumerable<ClientScansPageAvailableProgramModel> AvailablePrograms { get; set; }

        public IEnumerable<ProgramRunModel> ReceivedInvites { get; set; }

        public IEnumerable<ProgramRunModel> SentInvites { get; set; }

        public IEnumerable<ProgramRunModel> ProgramRunHistory { get; set; }
    }
}
