/*
 * Holds the six parts of a person's name, each copied one to one from a PersonNameModel when the
 * value object is built.
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// A person's name as an aggregate keeps it, copied from the model and not changed afterwards.
    /// </summary>
    public class PersonNameValueObject
    {
        /// <summary>
        /// Private, so outside this class a name can only be built from a model.
        /// </summary>
        private PersonNameValueObject()
        {
        }

        /// <summary>
        /// Each part is copied as is, null or empty included; a null model throws before any part
        /// is set.
        /// </summary>
        public PersonNameValueObject(PersonNameModel model)
        {
            this.Prefix = model.Prefix;
            this.FirstName = model.FirstName;
            this.MiddleName = model.MiddleName;
            this.LastName = model.LastName;
            this.Suffix = model.Suffix;
            this.Credentials = model.Credentials;
        }

        public string Prefix { get; private set; }

        public string FirstName { get; private set; }

        public string MiddleName { get; private set; }

        public string LastName { get; private set; }

        public string Suffix { get; private set; }

        public string Credentials { get; private set; }
    }
}
