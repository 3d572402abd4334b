/*
 * Read model of a program run, implementing IAggregateModel with account id, id, ETag and
 * aggregate info. ProgramId selects the program-specific run, and the dates and prospective client
 * are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunModel : IAggregateModel
    {
        /// <summary>
        /// Archived and Remote already default to false as bools; setting them here makes the
        /// starting state explicit.
        /// </summary>
        public ProgramRunModel()
        {
            Archived = false;
            Remote = false;
        }

        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        public ProgramRunProspectiveClientModel ProspectiveClient { get; set; }

        /// <summary>
        /// This stays null until a client is linked, and the create-client handler refuses runs
        /// where it is already set.
        /// </summary>
        public string ClientId { get; set; }

        public string ClientParentId { get; set; }

        [Required]
        public string ProgramId { get; set; }

        [Required]
        public bool Archived { get; set; }

        [Required]
        public bool Remote { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? CompletedDate { get; set; }

        public bool? RemoteShowProfessionalProducts { get; set; }
    }
}
