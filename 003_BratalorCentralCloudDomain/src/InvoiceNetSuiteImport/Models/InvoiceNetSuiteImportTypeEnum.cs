/*
 * Six import types, numbered 0 to 5 in declaration order.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
public enum InvoiceNetSuiteImportTypeEnum
{
	PhysicalProducts,
	PhysicalProductsOther,
	PaymentPlan,
	PaymentPlanOther,
	SubscriptionInitial,
	SubscriptionRecurring
}
