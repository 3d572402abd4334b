/*
 * Program to run for an invitation; the query handler resolves ProgramId to a program name, and
 * settings are optional.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;
  using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
  
  public class InvitationProgramRunModel
  {
    [Required]
    public string ProgramId { get; set; }

    public IProgramRunSettingsModel Settings { get; set; }
  }
}
