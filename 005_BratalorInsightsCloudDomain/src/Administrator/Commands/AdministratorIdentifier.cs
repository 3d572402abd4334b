/*
 * Identifies an administrator aggregate by Id and optional ETag; the constructors set neither, the
 * Id, or both, and Id carries an Identifier attribute naming Administrators.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands
{
    public class AdministratorIdentifier : AggregateIdentifier
    {
        public AdministratorIdentifier()
        {
        }

        public AdministratorIdentifier(string id)
        {
            this.Id = id;
        }

        public AdministratorIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("Administrators")]
        public override sealed string Id { get; set; }

    }
}
