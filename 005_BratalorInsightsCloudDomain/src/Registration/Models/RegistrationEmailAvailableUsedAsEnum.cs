/*
 * Names what an email address is already used as. Values are implicit and number from zero in
 * declaration order, so reordering members changes their numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
  public enum RegistrationEmailAvailableUsedAsEnum
  {
    Administrator,

    AffiliateAccount,

    CustomerAccount,

    ChildAccount,

    /// <summary>
    /// Temporary
    /// </summary>
    ProcessingRegistration,

    AffiliatePositionInvite,
  }
}
