using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
  /// <summary>
  /// Represents a AccountAppointmentSetting.AppointmentTypeChangeRequest,
  /// which is used to change name, description, prices, duration, available associates, visibility,
  /// etc of the appointment type for the account-appointment setting.
  /// </summary>
  public class AccountAppointmentSettingAppointmentTypeChangeRequest : IAccountAppointmentSettingRequest, IAggregateRequest
  {
    /// <summary>
    /// Gets or sets the name of the appointment type.
    /// </summary>
    [Required]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the description of the appointment type.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets the price of the appointment type.
    /// </summary>
    public decimal Price { get; set; }

    /// <summary>
    /// Gets or sets the duration for the appointment type.
    /// </summary>
    public TimeSpan Duration { get; set; }

    /// <summary>
    /// Gets or sets the ids of the associates that are qualified for the appointment type.
    /// </summary>
    public IEnumerable<string> QualifiedAssociateIds { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether owner is qualified for the appointment type.
    /// </summary>
    public bool OwnerQualified { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the appointment type is archived.
    /// </summary>
    public bool Archived { get; set; }
  }
}
