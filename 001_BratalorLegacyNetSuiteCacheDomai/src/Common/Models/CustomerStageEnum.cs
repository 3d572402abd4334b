/*
 * Customer stages numbered from 0: Lead 0, Prospect 1, Customer 2.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models
{
    public enum CustomerStageEnum
    {
        Lead,
        Prospect,
        Customer
    }
}
