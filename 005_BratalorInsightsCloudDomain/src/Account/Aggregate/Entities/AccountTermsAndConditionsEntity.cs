/*
 * Records which terms-and-conditions versions the account has agreed to. Each add request copies
 * the current list and refuses a version already present with ObjectAlreadyExistsException.
 * Otherwise it appends the new agreement and stores the result sorted newest version first.
 * Agreements stays null until the first agreement is added.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities
{
    using System.Linq;
    using ZettaVision.CloudCore.Domain.Exceptions;

    public class AccountTermsAndConditionsEntity
    {
        public AccountTermsAndConditionsEntity() { }

        public IEnumerable<AccountTermsAndConditionsAgreementValueObject> Agreements { get; private set; }

        public void Apply(AccountAddTermsAndConditionsAgreementForAggregateRequest request)
        {
            // Works on a copy, so the stored list stays unchanged if the duplicate check throws.
            var agreements = this.Agreements == null ? new List<AccountTermsAndConditionsAgreementValueObject>() : new List<AccountTermsAndConditionsAgreementValueObject>(this.Agreements);

            if (agreements.Any(a => a.Version == request.Agreement.Version))
            {
                throw new ObjectAlreadyExistsException($"Cannot add Terms and Conditions Agreement Version {request.Agreement.Version}.  It has already been agreed to.");
            }

            agreements.Add(new AccountTermsAndConditionsAgreementValueObject(request.Agreement));

            this.Agreements = agreements.OrderByDescending(a => a.Version).ToList();
        }
    }
}
