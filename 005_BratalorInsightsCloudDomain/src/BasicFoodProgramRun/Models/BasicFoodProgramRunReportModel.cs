/*
 * Read model for a run report, assembled by the query handler from the stored run, its program
 * run, the client, the account summary and the virtual items named in the results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunReportModel
        : IAggregateModel
    {
        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        /// Start date of the report.
        /// </summary>
        [Required]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Copied from the program run, so it is null whenever the program run leaves it unset.
        /// </summary>
        public bool? RemoteShowProfessionalProducts { get; set; }

        /// <summary>
        /// The account model.
        /// </summary>
        [Required]
        public ProgramRunReportAccountModel Account { get; set; }

        /// <summary>
        /// The client model.
        /// </summary>
        [Required]
        public ClientModel Client { get; set; }

        /// <summary>
        /// The category that scored the highest.
        /// </summary>
        public BasicFoodProgramRunFoodCategoryEnum? TopCategory { get; set; }

        /// <summary>
        /// Empty rather than null when the results list no foods.
        /// </summary>
        public IEnumerable<BasicFoodProgramRunReportFoodModel> Foods { get; set; }

        public string Note { get; set; }

        [Required]
        public BasicFoodProgramRunSettingsModel Settings { get; set; }

        /// <summary>
        /// Null when the account has no business profile or distributor info; otherwise it is
        /// looked up by distributor id and rank id.
        /// </summary>
        public ProgramRunReportBusinessProfileDistributorInfoDetailsModel BusinessProfileDistributorInfoDetails { get; set; }
    }
}
