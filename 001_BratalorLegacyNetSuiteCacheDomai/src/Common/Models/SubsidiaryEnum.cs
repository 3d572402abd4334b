/*
 * Subsidiaries with explicit, non-contiguous values; 5, 7, 8, 12, 14 and 15 have no member, so
 * casting those numbers yields an unnamed value.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models
{
    public enum SubsidiaryEnum
    {
        BratalorCorp = 1,
        BratalorTechnologiesInc = 2,
        BratalorLife = 3,
        BratalorPro = 4,
        AirshipEnterprise = 6,
        BratalorHealthInc = 9,
        BratalorIreland = 10,
        VelvoriaEnergy = 11,
        DrariNia = 13,
        DrariNiaIreland = 16
    }
}
