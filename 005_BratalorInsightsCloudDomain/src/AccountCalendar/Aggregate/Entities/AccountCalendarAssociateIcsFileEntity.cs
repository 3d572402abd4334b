/*
 * Records that one associate has its own ICS file as a pair of associate Id and ICS file id. Both
 * values are validated as required strings whenever they are set, including through the public
 * setters after construction.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Aggregate.Entities
{
    public class AccountCalendarAssociateIcsFileEntity
    {
        private string id;

        private string icsFileId;

        /// <summary>
        /// The private parameterless constructor leaves both fields unset and skips the validating
        /// setters.
        /// </summary>
        private AccountCalendarAssociateIcsFileEntity()
        {

        }

        public AccountCalendarAssociateIcsFileEntity(AccountCalendarAddAssociateIcsFileRequest request)
        {
            Id = request.Id;

            IcsFileId = request.IcsFileId;
        }

        public string Id
        {
            get => id;
            set
            {
                RequiredStringValidator.Validate(value, nameof(Id));

                id = value;
            }
        }

        public string IcsFileId
        {
            get => icsFileId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(IcsFileId));

                icsFileId = value;
            }
        }
    }
}
