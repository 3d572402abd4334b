/*
 * Holds one English text entry whose id encodes what it describes, and keeps its text and a UTC
 * modification time in step. The constructor checks the id against a format chosen by the text
 * type, then sets id, text, timestamp and type. The Id and Text setters pass each value to
 * RequiredStringValidator. After construction only Apply changes state: it replaces the text and
 * refreshes the timestamp together, and only when the new text differs.
 */
using System;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Aggregate
{
    public class EnglishTextAggregate : IAggregate
    {
        /// <summary>
        /// Validation runs before any property is assigned, so an id that does not fit its type
        /// throws before anything is stored. For example, type DistributorProductName with id
        /// distributors.12.distributorproducts.7.name passes, while the same id ending in
        /// shortdescription throws.
        /// </summary>
        public EnglishTextAggregate (EnglishTextIdentifier identifier, EnglishTextAddRequest request)
        {
            ValidateId(identifier.Id, request.Type);

            Id = identifier.Id;
            Text = request.Text;
            TextLastModifiedDate = DateTime.UtcNow;
            Type = request.Type;
        }

        [Identifier ("EnglishTexts")]
        public string Id
        {
            get{return id;}
            // The setter is private and its only caller is the constructor, so the id cannot
            // change later; the value goes to RequiredStringValidator with the label Id.
            private set
            {
                RequiredStringValidator.Validate (value, "Id");
                id = value;
            }
        }

        
        public string Text 
        { 
            get{return text;}

            // Both the constructor and Apply write Text through this setter, so each new value is
            // passed to RequiredStringValidator before it is stored.
            private set
            {
                RequiredStringValidator.Validate (value, "Text");
                text = value;
            }
        }

        public EnglishTextTypeEnum Type {get; private set;}

        public DateTime TextLastModifiedDate {get; private set;}

        /// <summary>
        /// Picks one anchored pattern per EnglishTextTypeEnum value and requires the whole id to
        /// match it. A type with no case throws Unknown Type. The patterns are case-sensitive and
        /// expect lowercase segment names separated by dots.
        /// </summary>
        private void ValidateId (string id, EnglishTextTypeEnum type)
        {
            System.Text.RegularExpressions.Regex idFormat = new System.Text.RegularExpressions.Regex (@"^\b$");
            switch (type)
            {
                case EnglishTextTypeEnum.DistributorProductName:
                    // [1-9]+\d* accepts only positive integers without a leading zero: 12 and 105
                    // match, 0 and 07 do not.
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(distributors)\.[1-9]+\d*\.(distributorproducts)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.DistributorProductShortDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(distributors)\.[1-9]+\d*\.(distributorproducts)\.[1-9]+\d*\.(shortdescription)$");
                    break;
                case EnglishTextTypeEnum.DistributorProductLongDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(distributors)\.[1-9]+\d*\.(distributorproducts)\.[1-9]+\d*\.(longdescription)$");
                    break;
                case EnglishTextTypeEnum.DistributorCategoryName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(distributors)\.[1-9]+\d*\.(categories)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.DistributorRegionName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(distributors)\.[1-9]+\d*\.(regions)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.EmailTemplateSubject:
                    // Keys here are 1 to 100 lowercase letters or digits, so
                    // emailtemplates.welcome1.subject matches but emailtemplates.Welcome.subject
                    // does not.
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(emailtemplates)\.[a-z0-9]{1,100}\.(subject)$");
                    break;
                case EnglishTextTypeEnum.EmailTemplateBody:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(emailtemplates)\.[a-z0-9]{1,100}\.(body)$");
                    break;
                case EnglishTextTypeEnum.ProgramName:
                    // Unlike the email template keys, program keys have no upper length limit.
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(programs)\.[a-z0-9]+\.(name)$");
                    break;
                case EnglishTextTypeEnum.ProgramDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(programs)\.[a-z0-9]+\.(description)$");
                    break;
                case EnglishTextTypeEnum.QuestionName:
                    // Question and question option keys must be exactly 32 lowercase letters or
                    // digits; a key of 31 or 33 characters fails.
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(questions)\.[a-z0-9]{32}\.(name)$");
                    break;
                case EnglishTextTypeEnum.QuestionOptionName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(questionoptions)\.[a-z0-9]{32}\.(name)$");
                    break;
                case EnglishTextTypeEnum.QuestionnaireName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(questionnaires)\.[a-z0-9]{1,100}\.(name)$");
                    break;
                case EnglishTextTypeEnum.QuestionnaireDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(questionnaires)\.[a-z0-9]{1,100}\.(description)$");
                    break;
                case EnglishTextTypeEnum.QuestionnaireSectionName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(questionnaires)\.[a-z0-9]{1,100}\.(sections)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.VirtualItemName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(virtualitems)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.VirtualItemLongDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(virtualitems)\.[1-9]+\d*\.(longdescription)$");
                    break;
                case EnglishTextTypeEnum.VirtualItemShortDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(virtualitems)\.[1-9]+\d*\.(shortdescription)$");
                    break;
                case EnglishTextTypeEnum.SoftwareProductDisplayName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(softwareproducts)\.[a-z0-9]{1,100}\.(displayname)$");
                    break;
                case EnglishTextTypeEnum.SoftwareProductDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(softwareproducts)\.[a-z0-9]{1,100}\.(description)$");
                    break;
                case EnglishTextTypeEnum.Angular:
                    // [\s\S]+ matches any characters, dots included, so the directory and key
                    // segments may contain dots themselves. The regex backtracks to find a .keys.
                    // separator, so angularprograms.app.directories.shared.forms.keys.save.label
                    // matches.
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(angularprograms)\.[a-z0-9]{1,100}\.(directories)\.[\s\S]+\.(keys)\.[\s\S]+$");
                    break;
                case EnglishTextTypeEnum.VirtualItemDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(virtualitems)\.[1-9]+\d*\.(description)$");
                    break;
                case EnglishTextTypeEnum.DistributorProductDescription:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(distributors)\.[1-9]+\d*\.(distributorproducts)\.[1-9]+\d*\.(description)$");
                    break;
                case EnglishTextTypeEnum.VirtualItemDescriptionSectionText:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(virtualitems)\.[1-9]+\d*\.(descriptionsections)\.[1-9]+\d*\.(text)$");
                    break;
                case EnglishTextTypeEnum.DistributorProductDescriptionSectionText:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(distributors)\.[1-9]+\d*\.(distributorproducts)\.[1-9]+\d*\.(descriptionsections)\.[1-9]+\d*\.(text)$");
                    break;
                case EnglishTextTypeEnum.VirtualItemDescriptionSectionOptionName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(virtualitemdescriptionsectionoptions)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.DistributorProductDescriptionSectionOptionName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(distributorproductdescriptionsectionoptions)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.DosageTypeName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(dosagetypes)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.DosageIntervalName:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(dosageintervals)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.TextTemplateBody:
                    idFormat = new System.Text.RegularExpressions.Regex (@"^(texttemplates)\.[a-z0-9]{1,100}\.(body)$");
                    break;
                // Any enum value that is not listed, including one cast from an undefined number,
                // ends here.
                default:
                    throw new InvalidOperationException ("Unknown Type");
            }

            // Regex.IsMatch throws ArgumentNullException for null input, so a null id fails here
            // before the Id setter runs.
            if (!idFormat.IsMatch (id))
            {
                throw new InvalidOperationException ($"Id {id} is invalid for type {type}");
            }
        }

        /// <summary>
        /// Only a changed text updates state, so repeating the same request leaves
        /// TextLastModifiedDate as it was. The comparison is ordinal, so a change only in letter
        /// case still counts. Id and Type are never touched here.
        /// </summary>
        public void Apply (EnglishTextChangeRequest request)
        {
            if(this.Text != request.Text)
            {
                // Text is assigned before the timestamp, so an exception from the Text setter
                // propagates with the timestamp unchanged.
                this.Text = request.Text;
                this.TextLastModifiedDate = DateTime.UtcNow;
            }
        }

        private string text;
        private string id;


        /// <summary>
        /// Creates an instance with every property at its default and no validation. It can be
        /// called only from inside the class or through reflection.
        /// </summary>
        private EnglishTextAggregate ()
        {}
    }
}
