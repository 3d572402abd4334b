namespace Bratalor.Insights.Cloud.Domain.EnglishText.Models
{
    /// <summary>
    /// EnglishText type enum.
    /// </summary>
    public enum EnglishTextTypeEnum
    {
        /// <summary>
        /// Distributor product name.
        /// </summary>
        DistributorProductName,

        /// <summary>
        /// Distributor product short description.
        /// </summary>
        DistributorProductShortDescription,

        /// <summary>
        /// Distributor product long description.
        /// </summary>
        DistributorProductLongDescription,

        /// <summary>
        /// Distributor category name.
        /// </summary>
        DistributorCategoryName,

        /// <summary>
        /// Distributor region name.
        /// </summary>
        DistributorRegionName,

        /// <summary>
        /// Email template subject.
        /// </summary>
        EmailTemplateSubject,

        /// <summary>
        /// Email template body.
        /// </summary>
        EmailTemplateBody,

        /// <summary>
        /// Program name.
        /// </summary>
        ProgramName,

        /// <summary>
        /// Program description.
        /// </summary>
        ProgramDescription,

        /// <summary>
        /// Question name.
        /// </summary>
        QuestionName,

        /// <summary>
        /// Question option name.
        /// </summary>
        QuestionOptionName,

        /// <summary>
        /// Questionnaire name.
        /// </summary>
        QuestionnaireName,

        /// <summary>
        /// Questionnaire description.
        /// </summary>
        QuestionnaireDescription,

        /// <summary>
        /// Questionnaire section name.
        /// </summary>
        QuestionnaireSectionName,

        /// <summary>
        /// Virtual item name.
        /// </summary>
        VirtualItemName,

        /// <summary>
        /// Virtual item short description.
        /// </summary>
        VirtualItemShortDescription,


        /// <summary>
        /// Virtual item long description.
        /// </summary>
        VirtualItemLongDescription,

        /// <summary>
        /// Software product display name.
        /// </summary>
        SoftwareProductDisplayName,

        /// <summary>
        /// Software product description.
        /// </summary>
        SoftwareProductDescription,

        /// <summary>
        /// Angular.
        /// </summary>
        Angular,

        /// <summary>
        /// Distributor product description.
        /// </summary>
        DistributorProductDescription,

        /// <summary>
        /// Distributor product description section text.
        /// </summary>
        DistributorProductDescriptionSectionText,

        /// <summary>
        /// Distributor product description section option name.
        /// </summary>
        DistributorProductDescriptionSectionOptionName,

        /// <summary>
        /// Virtual item description.
        /// </summary>
        VirtualItemDescription,

        /// <summary>
        /// Virtual item description section text.
        /// </summary>
        VirtualItemDescriptionSectionText,

        /// <summary>
        /// Virtual item description section option name.
        /// </summary>
        VirtualItemDescriptionSectionOptionName,

        /// <summary>
        /// Dosage interval name.
        /// </summary>
        DosageIntervalName,

        /// <summary>
        /// Dosage type name.
        /// </summary>
        DosageTypeName,

        /// <summary>
        /// Text template body.
        /// </summary>
        TextTemplateBody,
    }
}
