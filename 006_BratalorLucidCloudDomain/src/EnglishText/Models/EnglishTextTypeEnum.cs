/*
 * Numbers each kind of English text with a fixed integer value.
 */
namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

/// <summary>
/// Enum EnglishTextTypeEnum.
/// </summary>
public enum EnglishTextTypeEnum
{
	/// <summary>
	/// The application
	/// </summary>
	App = 0,
	/// <summary>
	/// Every member has an explicit number, so values do not shift if members are reordered. C#
	/// accepts duplicate values without complaint, so a new member needs an unused number; the next
	/// free one is 21.
	/// </summary>
	DistributorProductName = 1,
	DistributorProductDescription = 2,
	DistributorProductDescriptionSection = 3,
	DistributorCategoryName = 4,
	DistributorRegionName = 5,
	DistributorProductDescriptionSectionOptionName = 6,
	BiomarkerName = 7,
	BiomarkerDescription = 8,
	EmotionalIndicationName = 9,
	EmotionalIndicationDescription = 10,
	IndicationName = 11,
	IndicationDescription = 12,
	ServiceName = 13,
	ServiceDescription = 14,
	SystemName = 15,
	SystemDescription = 16,
	SystemCategoryOptionName = 17,
	NotificationTemplateSubject = 18,
	NotificationTemplateBody = 19,
	NotificationTemplateHtmlBody = 20,
}
