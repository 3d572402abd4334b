/*
 * Identifies an administrator aggregate by Id and optionally ETag; the three constructors set
 * nothing, Id only, or Id and ETag.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Commands
{
    using ZettaVision.CloudCore.Domain;

    public class AdministratorIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Used on create, where the handler later fills Id from the id generator.
        /// </summary>
        public AdministratorIdentifier()
        { }

        public AdministratorIdentifier(string id)
        {
            this.Id = id;
        }

        public AdministratorIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Gets or sets the unique row id of the Administrator.
        /// </summary>
        [Identifier("Administrators")]
        public sealed override string Id { get; set; }
    }
}
