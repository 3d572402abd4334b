/*
 * Carries one string Id, given to the constructor or set later.
 */
namespace Bratalor.Central.Cloud.Domain.LitmosUser.Commands
{
    public class LitmosUserIdentifier
    {
        /// <summary>
        /// Leaves Id null until it is assigned.
        /// </summary>
        public LitmosUserIdentifier()
        {

        }

        public LitmosUserIdentifier(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }
}
