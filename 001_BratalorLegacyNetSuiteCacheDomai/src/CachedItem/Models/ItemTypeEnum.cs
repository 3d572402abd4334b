/*
 * Kinds of item records; members carry no explicit numbers, so each takes its position from zero,
 * for example AssemblyItem is 0 and SubtotalItem is 21, and inserting or reordering members shifts
 * these values.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Models;

public enum ItemTypeEnum
{
    AssemblyItem,
    LotNumberedAssemblyItem,
    SerializedAssemblyItem,
    DescriptionItem,
    DiscountItem,
    InventoryItem,
    LotNumberedInventoryItem,
    SerializedInventoryItem,
    ItemGroup,
    KitItem,
    MarkupItem,
    NonInventoryPurchaseItem,
    NonInventoryResaleItem,
    NonInventorySaleItem,
    OtherChargePurchaseItem,
    OtherChargeResaleItem,
    OtherChargeSaleItem,
    PaymentItem,
    ServicePurchaseItem,
    ServiceResaleItem,
    ServiceSaleItem,
    SubtotalItem
}
