/*
 * Progress record for processing a registration, with a required status and an optional error,
 * account id, start, completion and duration. RegistrationQueryHandler filters on Status
 * Processing to find pending registrations for a user id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
    public class RegistrationProcessInfoModel
    {
        #region Constructors
        #endregion

        #region Public Properties

        [Required]
        public RegistrationProcessInfoStatusEnum Status { get; set; }
        
        public ErrorModel Error { get; set; }

        public string AccountId { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? CompletedDate { get; set; }

        public TimeSpan? Duration { get; set; }

        #endregion
    }
}
