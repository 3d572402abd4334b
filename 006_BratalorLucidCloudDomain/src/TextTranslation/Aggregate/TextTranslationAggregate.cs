/*
 * Holds one translation of an English text into one language, and enforces how Text, Translate,
 * NeedsReview and IsMachineTranslation may combine. The public constructor builds it from an
 * identifier and an add request, and Apply overwrites the editable fields from a change request.
 * Both paths assign every field first and then run the same two validators, so the checks see the
 * final combination and throw InvalidOperationException when it is not allowed.
 * TextLastModifiedDate is stamped at creation, and afterwards only when the stored text really
 * changes.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Aggregate
{
    public class TextTranslationAggregate : IAggregate
    {
        private string text;
        private string language;
        private string id;

        /// <summary>
        /// Sets the same defaults that TextTranslationModel and the request constructors use.
        /// </summary>
        private TextTranslationAggregate()
        {
            TextLastModifiedDate = DateTime.MinValue;
            IsMachineTranslation = false;
            Translate = true;
            NeedsReview = false;
        }

        [Identifier("Languages")]
        public string Language
        {
            get => language;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Language));
                language = value;
            }
        }

        [Identifier("TextTranslations")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string Text
        {
            get => text;
            private set
            {
                // Empty strings are stored as null, so "" and null both count as no text. Example:
                // moving from null to "" is not treated as a text change in Apply.
                if (string.IsNullOrEmpty(value))
                {
                    text = null;
                    return;
                }
                text = value;
            }
        }

        public DateTime TextLastModifiedDate { get; private set; }

        public bool IsMachineTranslation { get; private set; }

        public bool NeedsReview { get; private set; }

        public bool Translate { get; private set; }

        public TextTranslationAggregate(TextTranslationIdentifier identifier, TextTranslationAddRequest request)
        {
            this.Language = identifier.Language;
            this.Id = identifier.Id;
            this.Text = request.Text;
            this.TextLastModifiedDate = DateTime.UtcNow;
            this.IsMachineTranslation = request.IsMachineTranslation;
            this.NeedsReview = request.NeedsReview;
            this.Translate = request.Translate;

            // Runs after every assignment, so the rules judge the combined request rather than a
            // partly applied one.
            ValidateTextWithTranslate();
            ValidateNeedsReviewWithIsMachineTranslation();
        }

        private void ValidateNeedsReviewWithIsMachineTranslation()
        {
            // Machine translations must be flagged for review. Example: IsMachineTranslation true
            // with NeedsReview false throws, and the other three combinations pass.
            if (!this.NeedsReview && this.IsMachineTranslation)
            {
                throw new InvalidOperationException("NeedsReview cannot be false if IsMachineTranslation is true");
            }
        }

        private void ValidateTextWithTranslate()
        {
            // Text must be present exactly when Translate is true. Example: Translate false with
            // Text "Hi" throws, and Translate true with Text "" throws because "" was stored as
            // null.
            if (this.Text == null && this.Translate)
            {
                throw new InvalidOperationException("Text cannot be empty if Translate is true");
            }

            if (this.Text != null && !this.Translate)
            {
                throw new InvalidOperationException("Text must be empty if Translate is false");
            }
        }

        public void Apply(TextTranslationChangeRequest request)
        {
            var oldText = this.Text;
            this.Text = request.Text;
            this.IsMachineTranslation = request.IsMachineTranslation;
            this.NeedsReview = request.NeedsReview;
            this.Translate = request.Translate;

            ValidateTextWithTranslate();
            ValidateNeedsReviewWithIsMachineTranslation();

            // String != compares values, so changing only the flags, or resending the same text,
            // keeps the old date.
            if (oldText != this.Text)
            {
                this.TextLastModifiedDate = DateTime.UtcNow;
            }
        }
    }
}
