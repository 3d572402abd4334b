/*
 * Processing state of an invitation: resulting client and parent ids, remote account and child
 * ids, a link flag, program run and article ids, and a status with an optional error. The start,
 * completion and duration timings are nullable and stay null until set.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System;
  using System.ComponentModel.DataAnnotations;
  using Bratalor.Insights.Cloud.Domain.Common.Models;

  public class InvitationProcessInfoModel
  {
    public string ClientId { get; set; }

    public string ParentClientId { get; set; }

    [Required]
    public string RemoteAccountId { get; set; }

    public string RemoteChildClientId { get; set; }

    [Required]
    public bool Linked { get; set; }

    public string ProgramRunId { get; set; }

    public string ClientArticleId { get; set; }

    [Required]
    public InvitationProcessInfoStatusEnum Status { get; set; }

    public ErrorModel Error { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? CompletedDate { get; set; }

    public TimeSpan? Duration { get; set; }
  }
}
