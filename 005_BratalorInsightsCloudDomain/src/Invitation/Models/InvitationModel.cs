/*
 * Stored invitation aggregate with account and id keys, status, recipient, send history and
 * optional program, article and processing details. The constructor presets
 * RemoteShowProfessionalProducts to true and AfterProcessLocation to Client, and object
 * initializers can still override both.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;
  using ZettaVision.CloudCore.Domain.Models;
  

  public class InvitationModel : IAggregateModel
  {
    public InvitationModel()
    {
      this.RemoteShowProfessionalProducts = true;
      this.AfterProcessLocation = InvitationAfterProcessLocationEnum.Client;
    }

    [Required]
    public string AccountId { get; set; }

    [Required]
    public string Id { get; set; }

    public string ETag { get; set; }

    [Required]
    public AggregateInfoModel AggregateInfo { get; set; }

    [Required]
    public InvitationStatusEnum Status { get; set; }

    [Required]
    public InvitationClientModel Client { get; set; }

    [Required]
    public bool CreatedByClient { get; set; }

    [Required]
    public InvitationLastSentModel LastSent { get; set; }

    [Required]
    public bool RemoteShowProfessionalProducts { get; set; }

    public InvitationProgramRunModel ProgramRun { get; set; }

    public InvitationArticleModel Article { get; set; }

    public string ReportProgramRunId { get; set; }

    /// <summary>
    /// When it holds a ClientId, the query handler uses that id in preference to Client.Id to
    /// resolve the invitation's client.
    /// </summary>
    public InvitationProcessInfoModel ProcessInfo { get; set; }

    [Required]
    public InvitationAfterProcessLocationEnum AfterProcessLocation { get; set; } 

    public string PaymentRequestAppointmentId { get; set; }
  }
}
