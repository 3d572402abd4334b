/*
 * Asks for a template filled with placeholder values for a given target. Missing placeholders are
 * cleared and the cache is bypassed unless the caller says otherwise. A null Version makes the
 * handler read the template by id alone rather than by id and version.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests
{
    public class NotificationTemplateCreatePopulatedRequest : INotificationTemplateRequest, IAggregateRequest
    {
        public NotificationTemplateCreatePopulatedRequest()
        {
            ClearMissingPlaceHolders = true;
            UseCache = false;
        }

        public Dictionary<string, string> PlaceholderDictionary { get; set; }

        public int? Version { get; set; }

        public bool ClearMissingPlaceHolders { get; set; }

        public string Language { get; set; }

        [Required]
        public NotificationTargetEnum Target { get; set; }

        public bool UseCache { get; set; }
    }
}
