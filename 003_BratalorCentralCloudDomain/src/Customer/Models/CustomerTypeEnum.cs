/*
 * Names the three customer types.
 */
namespace Bratalor.Central.Cloud.Domain.Customer.Models;

public enum CustomerTypeEnum
{
    /// <summary>
    /// Standard is the zero value, so default(CustomerTypeEnum) is Standard.
    /// </summary>
    Standard,
    Employee,
    Contractor
}
