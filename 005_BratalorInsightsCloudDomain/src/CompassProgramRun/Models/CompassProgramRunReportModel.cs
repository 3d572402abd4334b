/*
 * Report form of a compass program run: it embeds full account, client and distributor models and
 * display summaries of products, systems and services where the run model holds ids. It also
 * carries composite scores, shopping and selection lists, settings, note and distributor business
 * profile details. The constructor sets Version to 1, and any later assignment, such as from
 * stored data, replaces it.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunReportModel 
        : IAggregateModel
    {
        public CompassProgramRunReportModel()
        {
            // Without this, Version would default to 0 and still pass [Required], which never
            // rejects a value type.
            Version = 1;
        }
        
        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        /// <summary>
        /// [Required] cannot catch an unset DateTime, which defaults to DateTime.MinValue and still
        /// passes.
        /// </summary>
        [Required]
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Nullable, so null (not set) stays distinct from false.
        /// </summary>
        public bool? RemoteShowProfessionalProducts { get; set; }
        [Required]
        public ProgramRunReportAccountModel Account { get; set; }
        [Required]
        public ClientModel Client { get; set; }
        /// <summary>
        /// Both the id and the full distributor are required; nothing in this class checks that
        /// they agree.
        /// </summary>
        [Required]
        public string DistributorId { get; set; }
        [Required]
        public DistributorModel Distributor { get; set; }
        [Required]
        public CompassProgramRunResultsCompositeScoreModel CompositeScore { get; set; }
        /// <summary>
        /// Optional, unlike CompositeScore, so report readers must allow for null.
        /// </summary>
        public CompassProgramRunResultsCompositeScoreModel ProjectedCompositeScore { get; set; }
        public IEnumerable<CompassProgramRunReportProductModel> Products { get; set; }
        public IEnumerable<CompassProgramRunReportSystemModel> Systems { get; set; }
        public IEnumerable<CompassProgramRunReportServiceModel> Services { get; set; }
        public IEnumerable<string> ShoppingList { get; set; }
        
        public IEnumerable<string> ShoppingListManuallyAdded { get; set; }
        
        public IEnumerable<string> ShoppingListCombined { get; set; }
        
        public IEnumerable<string> SelectedServiceIds { get; set; }
        
        public IEnumerable<string> SelectedSystemIds { get; set; }
        public string Note { get; set; }
        [Required]
        public AccountSettingsCompassModel Settings { get; set; }       
        public ProgramRunReportBusinessProfileDistributorInfoDetailsModel BusinessProfileDistributorInfoDetails { get; set; }
        [Required]
        public int Version { get; set; }        
    }
}
