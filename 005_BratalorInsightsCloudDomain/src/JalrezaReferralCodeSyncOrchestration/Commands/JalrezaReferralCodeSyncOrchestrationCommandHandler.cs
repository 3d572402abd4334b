/*
 * Handles commands for the referral-code sync orchestration. Create, rewind and terminate are
 * passed straight to the orchestration repository, and its returned model is handed back
 * unchanged. The process command reads every referral code, serializes the set to JSON, encodes it
 * as UTF-8 and writes the bytes through the file repository. It then returns a progress model
 * whose Total is the number of codes read. Each handler only awaits its dependencies and adds no
 * state of its own between calls.
 */
using Newtonsoft.Json;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands
{
    public class JalrezaReferralCodeSyncOrchestrationCommandHandler : IJalrezaReferralCodeSyncOrchestrationCommandHandler
    {
        private readonly IJalrezaReferralCodeSyncOrchestrationRepository jalrezaReferralCodeSyncOrchestrationRepository;
        private readonly IJalrezaReferralCodeSyncOrchestrationReader jalrezaReferralCodeSyncOrchestrationReader;
        private readonly IJalrezaReferralCodeFileRepository jalrezaReferralCodeFileRepository;
        private readonly IJalrezaReferralCodeReader jalrezaReferralCodeReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="JalrezaReferralCodeSyncOrchestrationCommandHandler"/> class.
        /// </summary>
        /// <param name="jalrezaReferralCodeSyncOrchestrationRepository">Oh sreferralcode sync orchestration repository.</param>
        /// <param name="jalrezaReferralCodeSyncOrchestrationReader">Oh sreferralcode sync orchestration reader.</param>
        /// <param name="jalrezaReferralCodeFileRepository">Jalreza referral code file repository.</param>
        /// <param name="jalrezaReferralCodeReader">Jalreza referral code reader.</param>
        public JalrezaReferralCodeSyncOrchestrationCommandHandler(IJalrezaReferralCodeSyncOrchestrationRepository jalrezaReferralCodeSyncOrchestrationRepository, IJalrezaReferralCodeSyncOrchestrationReader jalrezaReferralCodeSyncOrchestrationReader, IJalrezaReferralCodeFileRepository jalrezaReferralCodeFileRepository, IJalrezaReferralCodeReader jalrezaReferralCodeReader)
        {
            this.jalrezaReferralCodeSyncOrchestrationRepository = jalrezaReferralCodeSyncOrchestrationRepository;
            this.jalrezaReferralCodeSyncOrchestrationReader = jalrezaReferralCodeSyncOrchestrationReader;
            this.jalrezaReferralCodeFileRepository = jalrezaReferralCodeFileRepository;
            this.jalrezaReferralCodeReader = jalrezaReferralCodeReader;
        }

        /// <summary>
        /// Handle async JalrezaReferralCodeSyncOrchestrationCommand OrchestrationCreateWithoutInputRequest.
        /// </summary>
        /// <param name="command">Command.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task JalrezaReferralCodeSyncOrchestrationCommand OrchestrationCreateWithoutInputRequest a JalrezaReferralCodeSyncOrchestrationModel.</returns>
        public async Task<JalrezaReferralCodeSyncOrchestrationModel> HandleAsync(JalrezaReferralCodeSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            // Create takes only the request; the command's identifier is not passed, so the
            // repository alone decides the new instance's id.
            var result = await jalrezaReferralCodeSyncOrchestrationRepository.CreateAsync(command.Request, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Handle async JalrezaReferralCodeSyncOrchestrationCommand OrchestrationRewindRequest.
        /// </summary>
        /// <param name="command">Request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task JalrezaReferralCodeSyncOrchestrationCommand OrchestrationRewindRequest a JalrezaReferralCodeSyncOrchestrationModel.</returns>
        public async Task<JalrezaReferralCodeSyncOrchestrationModel> HandleAsync(JalrezaReferralCodeSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            // Rewind targets the instance named by the command identifier. The request's Reason
            // has no validation attribute, so whatever string it holds, null included, is passed
            // on.
            var result = await jalrezaReferralCodeSyncOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Handle async JalrezaReferralCodeSyncOrchestrationCommand OrchestrationTerminateRequest.
        /// </summary>
        /// <param name="command">Request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task JalrezaReferralCodeSyncOrchestrationCommand OrchestrationTerminateRequest a JalrezaReferralCodeSyncOrchestrationModel.</returns>
        public async Task<JalrezaReferralCodeSyncOrchestrationModel> HandleAsync(JalrezaReferralCodeSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            // Terminate follows the same shape as rewind: identifier plus the request's Reason,
            // with the repository's model returned as is.
            var result = await jalrezaReferralCodeSyncOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Handle async JalrezaReferralCodeSyncOrchestrationCommand JalrezaReferralCodeSyncOrchestrationProcessRequest.
        /// </summary>
        /// <param name="command">Request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task JalrezaReferralCodeSyncOrchestrationCommand JalrezaReferralCodeSyncOrchestrationProcessRequest a JalrezaReferralCodeSyncOrchestrationProgressModel.</returns>
        public async Task<JalrezaReferralCodeSyncOrchestrationProgressModel> HandleAsync(JalrezaReferralCodeSyncOrchestrationCommand<JalrezaReferralCodeSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            // The progress constructor sets Total to 0, and only Total is filled in below.
            var model = new JalrezaReferralCodeSyncOrchestrationProgressModel();

            var referralCodes = await jalrezaReferralCodeReader.GetAllAsync(cancellationToken).ConfigureAwait(false);
            // Newtonsoft writes the enumerable as one JSON array, so two codes give a two-element
            // array and an empty result gives "[]".
            var contents = JsonConvert.SerializeObject(referralCodes);
            // The file repository takes raw bytes, so the text is encoded here. Changing the
            // encoding changes the stored file contents.
            var buffer = Encoding.UTF8.GetBytes(contents);

            // The file is written before Total is set. If the insert throws, no progress model is
            // returned, and an empty read still writes the "[]" file.
            await jalrezaReferralCodeFileRepository.InsertAsync(buffer, cancellationToken).ConfigureAwait(false);

            // Total counts the codes read, not bytes written. For example, two codes give Total 2
            // and an empty read leaves it at 0.
            model.Total = referralCodes.Count();
            return model;
        }
    }
}
