/*
 * Holds an account calendar as an aggregate with a validated Id, one required ICS file entity and
 * a list of per-associate ICS file entities. The public constructor sets the Id from the
 * identifier and builds the ICS file from the request. Apply then either passes a dirty-flag
 * change to the ICS file or adds an associate entry, rejecting a repeated associate Id. The
 * setters validate every assignment, so the Id must pass RequiredStringValidator and IcsFile can
 * never be set to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Aggregate
{
    public class AccountCalendarAggregate : IAggregate
    {
        private string id;

        private AccountCalendarIcsFileEntity icsFile;

        /// <summary>
        /// The parameterless constructor is private, so other classes can only create an aggregate
        /// through the public constructor, which sets both Id and IcsFile.
        /// </summary>
        private AccountCalendarAggregate()
        {
        }

        [Identifier("AccountCalendars")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));

                id = value;
            }
        }

        public AggregateInfoModel AggregateInfo { get; private set; }

        public AccountCalendarIcsFileEntity IcsFile
        {
            get => icsFile;
            // The setter is public but rejects null with ArgumentNullException, keeping IcsFile
            // non-null once the aggregate is built.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(IcsFile));
                }

                icsFile = value;
            }
        }

        /// <summary>
        /// No constructor sets this list, so it stays null until the first associate is added.
        /// </summary>
        public IEnumerable<AccountCalendarAssociateIcsFileEntity> AssociateIcsFiles { get; private set; }

        public AccountCalendarAggregate(AccountCalendarIdentifier identifier, AccountCalendarAddForAggregateRequest request)
        {
            Id = identifier.Id;

            IcsFile = new AccountCalendarIcsFileEntity(request.IcsFile);
        }

        public void Apply(AccountCalendarChangeIcsFileDirtyRequest request)
        {
            // The flag change is handled by the entity's internal Apply, which copies
            // request.Dirty.
            IcsFile.Apply(request);
        }

        public void Apply(AccountCalendarAddAssociateIcsFileRequest request)
        {
            RequiredStringValidator.Validate(request.Id, nameof(request.Id));

            // A fresh list is built and assigned only at the end, so a duplicate throws before the
            // stored sequence changes.
            var associateIcsFiles = new List<AccountCalendarAssociateIcsFileEntity>();

            if (AssociateIcsFiles != null && AssociateIcsFiles.Any())
            {
                associateIcsFiles.AddRange(AssociateIcsFiles);
            }

            // The == comparison on strings is ordinal, so associate ids that differ only in case
            // count as distinct.
            var exists = associateIcsFiles.Any(i => i.Id == request.Id);
            if (exists)
            {
                throw new ObjectAlreadyExistsException($"Associate {request.Id} already exist in account calendar ics files.");
            }

            associateIcsFiles.Add(new AccountCalendarAssociateIcsFileEntity(request));

            AssociateIcsFiles = associateIcsFiles;
        }
    }
}
