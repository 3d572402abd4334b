/*
 * Carries the assembled report for a run, which the query handler's report query fills in.
 * Identity and aggregate info are copied from the run, while the start date and remote flag come
 * from the program run. It also holds the client and account views, the foods and top category for
 * the diet chosen in Settings, and the note. Distributor details stay null when the account has no
 * distributor info.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunReportModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }
        public string? ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        [Required]
        public DateTime StartDate { get; set; }
        public bool? RemoteShowProfessionalProducts { get; set; }
        [Required]
        public ProgramRunReportAccountModel Account { get; set; }
        [Required]
        public ClientModel Client { get; set; }
        public AdvancedFoodProgramRunFoodCategoryEnum? TopCategory { get; set; }
        public IEnumerable<AdvancedFoodProgramRunReportFoodModel>? Foods { get; set; }
        public string? Note { get; set; }
        [Required]
        public AdvancedFoodProgramRunSettingsModel Settings { get; set; }
        public ProgramRunReportBusinessProfileDistributorInfoDetailsModel BusinessProfileDistributorInfoDetails { get; set; }
    }
}
