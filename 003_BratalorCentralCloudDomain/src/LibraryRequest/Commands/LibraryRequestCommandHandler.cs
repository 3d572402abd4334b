/*
 * Turns library item and service requests into template emails and stores uploaded item images.
 * For both request kinds it builds a placeholder dictionary by reflecting over the request model.
 * Item requests also get computed HTML fragments for dosage, attachment, access and linking. The
 * dictionary then goes into an EmailTemplateSendRequest, which is passed to the email template
 * handler with the configured receiver and the requester as recipients. Image uploads are
 * size-checked and then passed to the image repository, which returns a string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Infrastructure;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Models;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Commands
{
    public class LibraryRequestCommandHandler : ILibraryRequestCommandHandler
    {
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        /// <summary>
        /// Fixed recipient set at construction; every request email goes to this address as well as
        /// to the requester's own Email.
        /// </summary>
        private readonly string receiverEmail;
        private readonly ILibraryRequestImageRepository libraryRequestImageRepository;

        public LibraryRequestCommandHandler(IEmailTemplateCommandHandler emailTemplateCommandHandler, string recieverEmail, ILibraryRequestImageRepository libraryRequestImageRepository)
        {
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.receiverEmail = recieverEmail;
            this.libraryRequestImageRepository = libraryRequestImageRepository;
        }

        public async Task HandleAsync(
            LibraryRequestCommand<LibraryRequestItemCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            // Reflection gives every non-null public property of the item as HTML-encoded text,
            // for example ItemName, Email and the int dosage fields, which are never null.
            var placeholderDictionary = this.GetPlaceholderDictionary(command.Request.Item);
            // Add throws if the model ever gains a public property named ItemType, because that
            // key would already be in the dictionary.
            placeholderDictionary.Add("ItemType", "Library");
            // Runs after the reflected entries are in place so that the computed Dosage entry can
            // replace the reflected one.
            placeholderDictionary = this.GetCalculatedPlaceholders(placeholderDictionary, command.Request.Item);

            // The "itemrequesttemplate" template is expected to reference the placeholder keys
            // built above.
            var emailCommand = new EmailTemplateCommand<EmailTemplateSendRequest>(
                new EmailTemplateIdentifier() { Id = "itemrequesttemplate" },
                new EmailTemplateSendRequest()
                {
                    To = new[] { this.receiverEmail, command.Request?.Item?.Email },
                    PlaceholderDictionary = placeholderDictionary,
                },
                command.CreatedByUserId);

            await this.emailTemplateCommandHandler.HandleAsync(emailCommand, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same flow as the item request but with the "servicerequesttemplate" template and no
        /// computed placeholders, so the email gets only the reflected service fields plus ItemType
        /// "Service".
        /// </summary>
        public async Task HandleAsync(LibraryRequestCommand<LibraryRequestServiceCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            var placeholderDictionary = this.GetPlaceholderDictionary(command.Request.Item);
            placeholderDictionary.Add("ItemType", "Service");

            var emailCommand = new EmailTemplateCommand<EmailTemplateSendRequest>(
                new EmailTemplateIdentifier() { Id = "servicerequesttemplate" },
                new EmailTemplateSendRequest()
                {
                    To = new[] { this.receiverEmail, command.Request?.Item?.Email },
                    PlaceholderDictionary = placeholderDictionary,
                },
                command.CreatedByUserId);

            await this.emailTemplateCommandHandler.HandleAsync(emailCommand, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the runtime type of the model, so each concrete model contributes its own property
        /// names as keys. Null-valued properties are left out of the dictionary altogether rather
        /// than mapped to empty strings.
        /// </summary>
        private Dictionary<string, string> GetPlaceholderDictionary(ILibraryRequestModel model)
        {
            return model.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(prop => prop.GetValue(model) != null)
                .ToDictionary(prop => prop.Name, prop => WebUtility.HtmlEncode(prop.GetValue(model).ToString()));
        }

        /// <summary>
        /// Each step returns the same dictionary instance it received. The order only matters
        /// because later steps use Add and would throw on a key already present.
        /// </summary>
        private Dictionary<string, string> GetCalculatedPlaceholders(Dictionary<string, string> placeholderDictionary, LibraryRequestItemModel model)
        {
            placeholderDictionary = GetDosagePlaceHolder(placeholderDictionary, model);
            placeholderDictionary = GetAttachmentPlaceHolder(placeholderDictionary, model);
            placeholderDictionary = GetItemAccessPlaceHolder(placeholderDictionary, model);
            placeholderDictionary = GetLinkingOptionPlaceHolder(placeholderDictionary, model);

            return placeholderDictionary;
        }

        /// <summary>
        /// The "Dosage" key is written through the indexer, so it overwrites the encoded unit
        /// string taken from model.Dosage. The unit string itself is only tested for emptiness
        /// here. The fragments contain HTML tags and are not encoded.
        /// </summary>
        private Dictionary<string, string> GetDosagePlaceHolder(Dictionary<string, string> placeholderDictionary, LibraryRequestItemModel model)
        {
            var sb = new StringBuilder();
            // With no dosage unit, every amount, interval and frequency field is ignored and the
            // placeholder becomes "Not Selected" followed by a newline.
            if (string.IsNullOrEmpty(model.Dosage))
            {
                sb.AppendLine($"Not Selected");
                placeholderDictionary["Dosage"] = sb.ToString();
                return placeholderDictionary;
            }

            // Fractional example: with Interval 4, Amount 1 and AmountFraction 3, the lines read
            // "Interval: 1/4" and "Amount: 1 3/4". In the non-fractional branch Interval 4 prints
            // as plain "4" and the fraction fields are not shown.
            if (model.IsFractional)
            {
                sb.AppendLine($"<strong>Interval: </strong> 1/{model.Interval.ToString()}<br/>");
                sb.AppendLine($"<strong>Amount: </strong>{model.Amount.ToString()} {model.AmountFraction}/{model.Interval.ToString()}<br/>");
                sb.AppendLine($"<strong>Minimum Amount: </strong>{model.MinimumAmount.ToString()} {model.MinimumAmountFraction}/{model.Interval.ToString()}<br/>");
                sb.AppendLine($"<strong>Maximum Amount: </strong>{model.MaximumAmount.ToString()} {model.MaximumAmountFraction}/{model.Interval.ToString()}<br/>");
            }
            else
            {
                sb.AppendLine($"<strong>Interval: </strong>{model.Interval.ToString()}<br/>");
                sb.AppendLine($"<strong>Amount: </strong>{model.Amount.ToString()}<br/>");
                sb.AppendLine($"<strong>Minimum Amount: </strong>{model.MinimumAmount.ToString()}<br/>");
                sb.AppendLine($"<strong>Maximum Amount: </strong>{model.MaximumAmount.ToString()}<br/>");
            }

            // Times per day is appended in both branches.
            sb.AppendLine($"<strong>No. of Times Per Day: </strong>{model.TimesPerDay.ToString()}<br/>");
            placeholderDictionary["Dosage"] = sb.ToString();

            return placeholderDictionary;
        }

        /// <summary>
        /// The attachment itself is not handled here; only a note pointing to it is added when
        /// AttachmentName is non-empty, and otherwise just a line break.
        /// </summary>
        private Dictionary<string, string> GetAttachmentPlaceHolder(Dictionary<string, string> placeholderDictionary, LibraryRequestItemModel model)
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(model.AttachmentName))
            {
                sb.AppendLine("<strong>Image: </strong>see attachment <br /><br />");
            }
            else
            {
                sb.AppendLine("<br/>");
            }
            placeholderDictionary.Add("Attachment", sb.ToString());

            return placeholderDictionary;
        }

        /// <summary>
        /// The three states of the nullable flag map to three texts: null gives "No option
        /// selected.", true gives the community library text and false gives "Personal library.".
        /// </summary>
        private Dictionary<string, string> GetItemAccessPlaceHolder(Dictionary<string, string> placeholderDictionary, LibraryRequestItemModel model)
        {
            var sb = new StringBuilder();

            if (!model.IsCommunityItem.HasValue)
            {
                sb.AppendLine("No option selected.");
            }
            else if (model.IsCommunityItem.Value)
            {
                sb.AppendLine("Elite community library.");
            }
            else
            {
                sb.AppendLine("Personal library.");
            }
            placeholderDictionary.Add("ItemAccess", sb.ToString());

            return placeholderDictionary;
        }

        /// <summary>
        /// Uses the same three-state mapping as item access: null, true gives the physical sample
        /// text, and false gives "Link to Description.".
        /// </summary>
        private Dictionary<string, string> GetLinkingOptionPlaceHolder(Dictionary<string, string> placeholderDictionary, LibraryRequestItemModel model)
        {
            var sb = new StringBuilder();

            if (!model.LinkToPhysicalSample.HasValue)
            {
                sb.AppendLine("No option selected.");
            }
            else if (model.LinkToPhysicalSample.Value)
            {
                sb.AppendLine("Link to Physical Sample.");
            }
            else
            {
                sb.AppendLine("Link to Description.");
            }
            placeholderDictionary.Add("LinkingOption", sb.ToString());

            return placeholderDictionary;
        }

        /// <summary>
        /// Returns the repository's result for the stored file, which callers can place into
        /// LibraryRequestItemUploadImageResponseModel.ImageUrl.
        /// </summary>
        public async Task<string> HandleAsync(LibraryRequestCommand<LibraryRequestItemUploadImageRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The limit is inclusive: a file of exactly 6,000,000 bytes is accepted and 6,000,001
            // is rejected.
            if (command.Request.File.Length > 6_000_000)
            {
                throw new ArgumentException("File cannot be larger than 6,000,000 bytes");
            }

            return await this.libraryRequestImageRepository.InsertAsync(command.Request.File, cancellationToken).ConfigureAwait(false);
        }
    }
}
