/*
 * Builds the dotted string keys that name single English texts from a lowercase collection
 * segment, an entity id and a field name, so a program with Id p1 gets programs.p1.name. Keys for
 * distributor products, categories and regions sit under distributors.<distributorId>, and
 * description sections add a descriptionsections.<sectionId>.text tail. Every method only joins
 * strings: ids go in exactly as given, a null id becomes an empty segment as C# string
 * concatenation does, and a null model throws when its Id is read.
 */
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishText
{
    public static class EnglishTextIdCalculator
    {
        /// <summary>
        /// Uses the model's own DistributorId, so DistributorId d1 and Id x9 give
        /// distributors.d1.distributorproducts.x9.name.
        /// </summary>
        public static string GetDistributorProductNameId(DistributorProductModel model)
        {
            var id = "distributors." + model.DistributorId + ".distributorproducts." + model.Id;
            return id + ".name";
        }

        /// <summary>
        /// Shares the distributor product prefix; only the last segment, shortdescription here,
        /// tells it apart from the name, description and long description keys.
        /// </summary>
        public static string GetDistributorProductShortDescriptionId(DistributorProductModel model)
        {
            var id = "distributors." + model.DistributorId + ".distributorproducts." + model.Id;
            return id + ".shortdescription";
        }

        public static string GetDistributorProductDescriptionId(DistributorProductModel model)
        {
            var id = "distributors." + model.DistributorId + ".distributorproducts." + model.Id;
            return id + ".description";
        }

        /// <summary>
        /// The section id sits between descriptionsections and text, so d1, x9 and section s2 give
        /// distributors.d1.distributorproducts.x9.descriptionsections.s2.text.
        /// </summary>
        public static string GetDistributorProductDescriptionSectionTextId(DistributorProductModel model, string sectionId)
        {
            var id = "distributors." + model.DistributorId + ".distributorproducts." + model.Id;
            return id + ".descriptionsections." + sectionId + ".text";
        }

        public static string GetDistributorProductLongDescriptionId(DistributorProductModel model)
        {
            var id = "distributors." + model.DistributorId + ".distributorproducts." + model.Id;
            return id + ".longdescription";
        }

        /// <summary>
        /// The distributor id comes from the argument, not the model, so the caller decides which
        /// distributor the key falls under; category c3 under d1 gives
        /// distributors.d1.categories.c3.name.
        /// </summary>
        public static string GetDistributorCategoryNameId(DistributorCategoryModel model, string distributorId)
        {
            return "distributors." + distributorId + ".categories." + model.Id + ".name";

        }

        /// <summary>
        /// Same shape as the category key with a regions segment: region r4 under d1 gives
        /// distributors.d1.regions.r4.name.
        /// </summary>
        public static string GetDistributorRegionNameId(DistributorRegionModel model, string distributorId)
        {
            return "distributors." + distributorId + ".regions." + model.Id + ".name";
        }

        /// <summary>
        /// Subject and body keys of one email template differ only in the last segment, as in
        /// emailtemplates.e1.subject and emailtemplates.e1.body.
        /// </summary>
        public static string GetEmailTemplateSubjectId(EmailTemplateModel model)
        {
            return "emailtemplates." + model.Id + ".subject";
        }

        public static string GetEmailTemplateBodyId(EmailTemplateModel model)
        {
            return "emailtemplates." + model.Id + ".body";
        }

        public static string GetTextTemplateBodyId(TextTemplateModel model)
        {
            return "texttemplates." + model.Id + ".body";
        }

        public static string GetProgramNameId(ProgramModel model)
        {
            return "programs." + model.Id + ".name";
        }

        public static string GetProgramDescriptionId(ProgramModel model)
        {
            return "programs." + model.Id + ".description";
        }

        public static string GetQuestionNameId(QuestionModel model)
        {
            return "questions." + model.Id + ".name";
        }

        public static string GetQuestionOptionNameId(QuestionOptionModel model)
        {
            return "questionoptions." + model.Id + ".name";
        }

        public static string GetQuestionnaireNameId(QuestionnaireModel model)
        {
            return "questionnaires." + model.Id + ".name";
        }

        public static string GetDosageTypeNameId(DosageTypeModel model)
        {
            return "dosagetypes." + model.Id + ".name";
        }

        /// <summary>
        /// Internal, unlike the other methods, so only code in this assembly can call it.
        /// </summary>
        internal static string GetDosageIntervalNameId(DosageIntervalModel model)
        {
            return "dosageintervals." + model.Id + ".name";
        }

        public static string GetQuestionnaireDescriptionId(QuestionnaireModel model)
        {
            return "questionnaires." + model.Id + ".description";
        }

        /// <summary>
        /// The questionnaire id is its own argument; questionnaire q1 with section s5 gives
        /// questionnaires.q1.sections.s5.name.
        /// </summary>
        public static string GetQuestionnaireSectionNameId(string questionnaireId, QuestionnaireSectionModel model)
        {
            return "questionnaires." + questionnaireId + ".sections." + model.Id + ".name";
        }

        public static string GetVirtualItemNameId(VirtualItemModel model)
        {
            return "virtualitems." + model.Id + ".name";
        }

        public static string GetVirtualItemShortDescriptionId(VirtualItemModel model)
        {
            return "virtualitems." + model.Id + ".shortdescription";
        }

        public static string GetVirtualItemLongDescriptionId(VirtualItemModel model)
        {
            return "virtualitems." + model.Id + ".longdescription";
        }

        public static string GetVirtualItemDescriptionId(VirtualItemModel model)
        {
            return "virtualitems." + model.Id + ".description";
        }

        /// <summary>
        /// Unlike the distributor product section key, this one has no distributor prefix: item v1
        /// with section s2 gives virtualitems.v1.descriptionsections.s2.text.
        /// </summary>
        public static string GetVirtualItemDescriptionSectionTextId(VirtualItemModel model, string sectionId)
        {
            return "virtualitems." + model.Id + ".descriptionsections." + sectionId + ".text";
        }

        /// <summary>
        /// Software products use displayname rather than name as the field segment.
        /// </summary>
        public static string GetSoftwareProductDisplayNameId(SoftwareProductModel model)
        {
            return "softwareproducts." + model.Id + ".displayname";
        }

        public static string GetSoftwareProductDescriptionId(SoftwareProductModel model)
        {
            return "softwareproducts." + model.Id + ".description";
        }

        /// <summary>
        /// Returns questionnaires.&lt;questionnaireId&gt;.sections with no trailing dot, which is
        /// how every section name key from GetQuestionnaireSectionNameId for that questionnaire
        /// begins.
        /// </summary>
        public static string GetQuestionnaireSectionNamePattern(string questionnaireId)
        {
            return "questionnaires." + questionnaireId + ".sections";
        }

        /// <summary>
        /// Section option keys are top-level collections, not nested under an item or product, as
        /// in virtualitemdescriptionsectionoptions.o1.name.
        /// </summary>
        public static string GetVirtualItemDescriptionSectionOptionNameId(VirtualItemDescriptionSectionOptionModel model)
        {
            return "virtualitemdescriptionsectionoptions." + model.Id + ".name";
        }

        public static string GetDistributorProductDescriptionSectionOptionNameId(DistributorProductDescriptionSectionOptionModel model)
        {
            return "distributorproductdescriptionsectionoptions." + model.Id + ".name";
        }
    }
}
