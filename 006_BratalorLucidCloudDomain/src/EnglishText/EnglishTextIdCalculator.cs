/*
 * Builds the dotted string ids that tie a record's translatable field to its English text: a
 * lowercase plural collection name, the record id, then the field name. Distributor products,
 * categories and regions are nested under their distributor's id, so the same product id under two
 * distributors gives two different ids. IndicationQueryHandler passes these ids, each paired with
 * a setter, to the translation step. The formats here and the ids already stored must therefore
 * agree.
 */
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Models;
using SystemModel = Bratalor.Lucid.Cloud.Domain.System.Models.SystemModel;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText;

/// <summary>
/// The ids under which the English texts of other records are kept, in the forms that
/// EnglishTextAggregate accepts for each type, for example distributors.10.distributorproducts.3.name.
/// </summary>
public static class EnglishTextIdCalculator
{
    public static string GetDistributorProductNameId(DistributorProductModel model) => $"{Product(model)}.name";

    public static string GetDistributorProductDescriptionId(DistributorProductModel model) => $"{Product(model)}.description";

    /// <summary>
    /// The section id is inserted as given, between the product prefix and .text; for product 3 of
    /// distributor 10 and section 7 the id is
    /// distributors.10.distributorproducts.3.descriptionsections.7.text.
    /// </summary>
    public static string GetDistributorProductDescriptionSectionId(DistributorProductModel model, string descriptionSectionId) =>
        $"{Product(model)}.descriptionsections.{descriptionSectionId}.text";

    /// <summary>
    /// The distributor id comes from the argument, not the model, so the caller must pass the
    /// distributor the category belongs to; distributor 10 and category 2 give
    /// distributors.10.categories.2.name.
    /// </summary>
    public static string GetDistributorCategoryNameId(DistributorCategoryModel model, string distributorId) =>
        $"distributors.{distributorId}.categories.{model.Id}.name";

    /// <summary>
    /// Same shape as category ids, with regions in place of categories and the distributor id again
    /// taken from the argument.
    /// </summary>
    public static string GetDistributorRegionNameId(DistributorRegionModel model, string distributorId) =>
        $"distributors.{distributorId}.regions.{model.Id}.name";

    /// <summary>
    /// Section options are not nested under a distributor, so only the option id keys the text.
    /// </summary>
    public static string GetDistributorProductDescriptionSectionOptionNameId(DistributorProductDescriptionSectionOptionModel model) =>
        $"distributorproductdescriptionsectionoptions.{model.Id}.name";

    public static string GetBiomarkerNameId(BiomarkerModel model) => $"biomarkers.{model.Id}.name";

    public static string GetBiomarkerDescriptionId(BiomarkerModel model) => $"biomarkers.{model.Id}.description";

    public static string GetEmotionalIndicationNameId(EmotionalIndicationModel model) => $"emotionalindications.{model.Id}.name";

    public static string GetEmotionalIndicationDescriptionId(EmotionalIndicationModel model) => $"emotionalindications.{model.Id}.description";

    public static string GetIndicationNameId(IndicationModel model) => $"indications.{model.Id}.name";

    public static string GetIndicationDescriptionId(IndicationModel model) => $"indications.{model.Id}.description";

    public static string GetServiceNameId(ServiceModel model) => $"services.{model.Id}.name";

    public static string GetServiceDescriptionId(ServiceModel model) => $"services.{model.Id}.description";

    public static string GetSystemNameId(SystemModel model) => $"systems.{model.Id}.name";

    public static string GetSystemDescriptionId(SystemModel model) => $"systems.{model.Id}.description";

    public static string GetSystemCategoryOptionNameId(SystemCategoryOptionModel model) => $"systemcategoryoptions.{model.Id}.name";

    public static string GetNotificationTemplateSubjectId(NotificationTemplateModel model) => $"notificationtemplates.{model.Id}.subject";

    public static string GetNotificationTemplateBodyId(NotificationTemplateModel model) => $"notificationtemplates.{model.Id}.body";

    public static string GetNotificationTemplateHtmlBodyId(NotificationTemplateModel model) => $"notificationtemplates.{model.Id}.htmlbody";

    /// <summary>
    /// Shared prefix for the three product ids; unlike the category and region ids, it reads
    /// DistributorId from the model itself.
    /// </summary>
    private static string Product(DistributorProductModel model) => $"distributors.{model.DistributorId}.distributorproducts.{model.Id}";
}
