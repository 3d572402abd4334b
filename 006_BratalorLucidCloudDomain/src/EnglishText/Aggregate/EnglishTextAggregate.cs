/*
 * Holds one English text under a dotted id and makes sure the id's shape fits the text's type. The
 * public constructor checks the id against the pattern for the requested type before any property
 * is set. It then stores the id, text, type and a UTC timestamp. Apply later swaps in new text and
 * moves the timestamp only when the text really differs, so TextLastModifiedDate marks the last
 * content change rather than the last write. Nothing in the class changes Type after construction,
 * and the id was checked against that value.
 */
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Aggregate
{
    public class EnglishTextAggregate : IAggregate
    {
        /// <summary>
        /// Backing fields let the Id and Text setters run RequiredStringValidator on every
        /// assignment, including the ones in the constructor and in Apply.
        /// </summary>
        private string? text;
        private string? id;

        /// <summary>
        /// Creates an instance with no id check and no properties set; only code that can reach a
        /// private constructor can use it.
        /// </summary>
        private EnglishTextAggregate()
        { }

        /// <summary>
        /// Key of the English Text. Its format depends on the Type.
        /// Type, and Text are set at initialization.
        /// </summary>
        /// <example>appresources.LABEL_SYSTEM_CATEGORY_OPTION</example>
        /// <example>appresources.MODEL_EMAIL</example>
        /// <example>distributors.10.distributorproducts.10.name</example>
        /// <example>distributors.10.distributorproducts.10.description</example>
        /// <example>distributors.10.distributorproducts.10.descriptionsections.53.text</example>
        /// <example>distributors.10.categories.1.name</example>
        /// <example>distributors.10.regions.1.name</example>
        /// <example>distributorproductdescriptionsectionoptions.3.name</example>
        /// <example>biomarkers.1.name</example>
        /// <example>biomarkers.1.description</example>
        /// <example>emotionalindications.1.name</example>
        /// <example>emotionalindications.1.description</example>
        /// <example>indications.1.name</example>
        /// <example>indications.1.description</example>
        /// <example>services.1.name</example>
        /// <example>services.1.description</example>
        /// <example>systems.1.name</example>
        /// <example>systems.1.description</example>
        /// <example>systemcategoryoptions.4.name</example>
        /// <example>notificationtemplates.{name}.subject</example>
        /// <example>notificationtemplates.{name}.body</example>
        /// <example>notificationtemplates.{name}.htmlbody</example>
        [Identifier("EnglishTexts")]
        public string? Id { get => id; private set { RequiredStringValidator.Validate(value, "Id"); id = value; } }

        /// <summary>
        /// Text to be translated.
        /// </summary>
        public string? Text { get => text; private set { RequiredStringValidator.Validate(value, "Text"); text = value; } }

        /// <summary>
        /// Should never change. Many of the other properties rely on this.
        /// </summary>
        public EnglishTextTypeEnum Type { get; private set; }

        /// <summary>
        /// UTC time of construction or of the last Apply that changed Text; an Apply with identical
        /// text leaves it as it was.
        /// </summary>
        public DateTime TextLastModifiedDate { get; private set; }

        /// <summary>
        /// Adds the initial English Text.
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="request"></param>
        /// <exception cref="InvalidOperationException"></exception>
        public EnglishTextAggregate(EnglishTextIdentifier identifier, EnglishTextAddRequest request)
        {
            // The check runs first, so a malformed id throws before any property is assigned. A
            // null id reaches Regex.IsMatch, which throws ArgumentNullException rather than the
            // InvalidOperationException used for a mismatch.
            this.ValidateId(identifier.Id!, request.Type);

            this.Id = identifier.Id;
            this.Text = request.Text;
            this.TextLastModifiedDate = DateTime.UtcNow;
            this.Type = request.Type;
        }

        /// <summary>
        /// Picks one anchored pattern per type and throws InvalidOperationException for a type with
        /// no case or for an id that fails its pattern. Numeric segments use [1-9]+\d*, which
        /// accepts positive integers without leading zeros: distributors.10.regions.1.name matches
        /// DistributorRegionName, but distributors.0.regions.1.name and
        /// distributors.01.regions.1.name do not. The segment words are lowercase literals, so an
        /// id starting with Distributors fails.
        /// </summary>
        private void ValidateId(string id, EnglishTextTypeEnum type)
        {
            var stringTypeRegex = new Regex("^\\b$");
            switch (type)
            {
                case EnglishTextTypeEnum.App:
                    // App keys allow 1 to 100 letters, digits or underscores after the prefix, so
                    // appresources.MODEL_EMAIL passes while appresources.MODEL-EMAIL or a key
                    // containing another dot is rejected.
                    stringTypeRegex = new Regex(@"^(appresources)\.[a-zA-Z0-9_]{1,100}$");
                    break;
                case EnglishTextTypeEnum.DistributorProductName:
                    stringTypeRegex = new Regex(@"^(distributors)\.[1-9]+\d*\.(distributorproducts)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.DistributorProductDescription:
                    stringTypeRegex = new Regex(@"^(distributors)\.[1-9]+\d*\.(distributorproducts)\.[1-9]+\d*\.(description)$");
                    break;
                case EnglishTextTypeEnum.DistributorProductDescriptionSection:
                    // Three numeric segments are required here:
                    // distributors.10.distributorproducts.10.descriptionsections.53.text matches,
                    // while distributors.10.distributorproducts.10.name belongs to
                    // DistributorProductName instead.
                    stringTypeRegex = new Regex(@"^(distributors)\.[1-9]+\d*\.(distributorproducts)\.[1-9]+\d*\.(descriptionsections)\.[1-9]+\d*\.(text)$");
                    break;
                case EnglishTextTypeEnum.DistributorCategoryName:
                    stringTypeRegex = new Regex(@"^(distributors)\.[1-9]+\d*\.(categories)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.DistributorRegionName:
                    stringTypeRegex = new Regex(@"^(distributors)\.[1-9]+\d*\.(regions)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.DistributorProductDescriptionSectionOptionName:
                    stringTypeRegex = new Regex(@"^(distributorproductdescriptionsectionoptions)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.BiomarkerName:
                    stringTypeRegex = new Regex(@"^(biomarkers)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.BiomarkerDescription:
                    stringTypeRegex = new Regex(@"^(biomarkers)\.[1-9]+\d*\.(description)$");
                    break;
                case EnglishTextTypeEnum.EmotionalIndicationName:
                    stringTypeRegex = new Regex(@"^(emotionalindications)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.EmotionalIndicationDescription:
                    stringTypeRegex = new Regex(@"^(emotionalindications)\.[1-9]+\d*\.(description)$");
                    break;
                case EnglishTextTypeEnum.IndicationName:
                    stringTypeRegex = new Regex(@"^(indications)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.IndicationDescription:
                    stringTypeRegex = new Regex(@"^(indications)\.[1-9]+\d*\.(description)$");
                    break;
                case EnglishTextTypeEnum.ServiceName:
                    stringTypeRegex = new Regex(@"^(services)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.ServiceDescription:
                    stringTypeRegex = new Regex(@"^(services)\.[1-9]+\d*\.(description)$");
                    break;
                case EnglishTextTypeEnum.SystemName:
                    stringTypeRegex = new Regex(@"^(systems)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.SystemDescription:
                    stringTypeRegex = new Regex(@"^(systems)\.[1-9]+\d*\.(description)$");
                    break;
                case EnglishTextTypeEnum.SystemCategoryOptionName:
                    stringTypeRegex = new Regex(@"^(systemcategoryoptions)\.[1-9]+\d*\.(name)$");
                    break;
                case EnglishTextTypeEnum.NotificationTemplateSubject:
                    // Template names allow 1 to 100 lowercase letters, digits or hyphens, unlike
                    // App keys. So notificationtemplates.welcome-email.subject passes, while a
                    // name with capitals or an underscore fails. The three template cases differ
                    // only in their last segment.
                    stringTypeRegex = new Regex(@"^(notificationtemplates)\.[a-z0-9-]{1,100}\.(subject)$");
                    break;
                case EnglishTextTypeEnum.NotificationTemplateBody:
                    stringTypeRegex = new Regex(@"^(notificationtemplates)\.[a-z0-9-]{1,100}\.(body)$");
                    break;
                case EnglishTextTypeEnum.NotificationTemplateHtmlBody:
                    stringTypeRegex = new Regex(@"^(notificationtemplates)\.[a-z0-9-]{1,100}\.(htmlbody)$");
                    break;
                // Any enum value without a case, such as an integer cast to the enum, is rejected
                // here before any matching.
                default:
                    throw new InvalidOperationException("Unknown Type");
            }

            // Every pattern is anchored with ^ and $, so the whole id must match, not just a part
            // of it.
            if (stringTypeRegex.IsMatch(id) == false)
            {
                throw new InvalidOperationException($"Id {id} is invalid for type {type}");
            }
        }

        /// <summary>
        /// Updates the change date once the English Text has changed.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(EnglishTextChangeRequest request)
        {
            // String inequality here is ordinal and case-sensitive. A change only in letter case
            // counts as a change and updates the date, while resending identical text does
            // nothing. A null request text differs from the stored text and goes to the Text
            // setter's validator.
            if (this.Text != request.Text)
            {
                this.Text = request.Text;
                this.TextLastModifiedDate = DateTime.UtcNow;
            }
        }
    }
}
