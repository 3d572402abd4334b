using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests;



namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands;

/// <summary>
/// Identifies a translation export orchestration aggregate by its id, optionally together with an
/// ETag.
/// </summary>
public class TextTranslationExportOrchestrationIdentifier : AggregateIdentifier
    {

        /// <summary>
        /// Leaves Id at its default! value until it is assigned.
        /// </summary>
        public TextTranslationExportOrchestrationIdentifier()
        {

        }

        public TextTranslationExportOrchestrationIdentifier(string id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Also sets the inherited ETag, which the other constructors leave untouched.
        /// </summary>
        public TextTranslationExportOrchestrationIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Sealed, so subclasses cannot override Id again; the attribute tags it with the
        /// TextTranslationExportOrchestrations label.
        /// </summary>
        [ZettaVision.CloudCore.Domain.Identifier("TextTranslationExportOrchestrations")]
        public override sealed string Id { get; set; } = default!;
    }
