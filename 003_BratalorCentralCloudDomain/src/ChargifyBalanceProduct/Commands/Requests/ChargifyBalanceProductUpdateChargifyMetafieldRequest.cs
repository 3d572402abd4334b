/*
 * Request for a balance product's Chargify metafield update; it carries no data.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests;

public class ChargifyBalanceProductUpdateChargifyMetafieldRequest : IChargifyBalanceProductRequest
{ }
