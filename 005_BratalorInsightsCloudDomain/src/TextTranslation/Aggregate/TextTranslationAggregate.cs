/*
 * Holds one translated text, keyed by a language and an id, and runs the required-string check on
 * each key and on the text whenever they are set. The public constructor builds it from an
 * identifier and an add request and stamps the current UTC time. Apply then updates it from a
 * change request. The modified date moves only when the text really changes, while the
 * machine-translation flag is overwritten on every call.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Aggregate
{
    public class TextTranslationAggregate : IAggregate
    {
        private string text;
        private string language;
        private string id;

        /// <summary>
        /// Used by no code in this file; it leaves the date at DateTime.MinValue and the flag false
        /// until they are set.
        /// </summary>
        private TextTranslationAggregate()
        {
            TextLastModifiedDate = DateTime.MinValue;
            IsMachineTranslation = false;
        }

        [Identifier("Languages")]
        public string Language
        {
            get { return language; }
            private set
            {
                // Because the check sits in the setter, it covers the constructor and Apply alike.
                RequiredStringValidator.Validate(value, nameof(Language));
                language = value;
            }
        }

        [Identifier("TextTranslations")]
        public string Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string Text
        {
            get { return text; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Text));
                text = value;
            }
        }

       
        public DateTime TextLastModifiedDate { get; private set; }

        public bool IsMachineTranslation { get; set; }


        public TextTranslationAggregate(TextTranslationIdentifier identifier, TextTranslationAddRequest request)
        {
            Language = identifier.Language;
            Id = identifier.Id;
            Text = request.Text;
            TextLastModifiedDate = DateTime.UtcNow;
            IsMachineTranslation = request.IsMachineTranslation;
        }

        public void Apply(TextTranslationChangeRequest request)
        {
            // Ordinal equality: sending "Hola" again over "Hola" keeps the old
            // TextLastModifiedDate, but "hola" over "Hola" counts as a change and restamps it.
            if (Text != request.Text)
            {
                Text = request.Text;
                TextLastModifiedDate = DateTime.UtcNow;
            }
            IsMachineTranslation = request.IsMachineTranslation;
        }
    }
}
