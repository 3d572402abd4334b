/*
 * Stored and returned shape of a client import, with the aggregate's fields plus ETag and
 * aggregate info. Validation limits State to defined run-state values, and Duration is the elapsed
 * time as the aggregate last recomputed it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Models
{
    public class ClientImportModel: IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public string SourceETag { get; set; }

        public string Error { get; set; }

        public DateTime RunDate { get; set; }

        public TimeSpan Duration { get; set; }

        [EnumDataType(typeof(RunStateEnum))]
        public RunStateEnum State { get; set; }

        public bool Retry { get; set; }

        public string NetSuiteCustomerId { get; set; }

        public string PrimaryContactId { get; set; }
    }
}
