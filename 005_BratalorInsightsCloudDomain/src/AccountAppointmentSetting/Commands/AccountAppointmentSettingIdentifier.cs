using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands
{
  /// <summary>
  /// AccountAppointmentSetting aggregate's identifier.
  /// </summary>
  public class AccountAppointmentSettingIdentifier : AggregateIdentifier
  {
    /// <summary>AccountAppointmentSettings constructor.</summary>
    public AccountAppointmentSettingIdentifier()
    {
    }

    /// <summary>AccountAppointmentSettings constructor.</summary>
    /// <param name="id">Unique entity identifier.</param>
    public AccountAppointmentSettingIdentifier(string id)
    {
      // The ETag is left unset, which is only enough for commands that do not require a version,
      // such as add.
      this.Id = id;
    }

    /// <summary>AccountAppointmentSettings constructor.</summary>
    /// <param name="id">Unique entity identifier.</param>
    /// <param name="eTag">The object's version.</param>
    public AccountAppointmentSettingIdentifier(string id, string eTag)
    {
      // Change commands use this constructor, because their handlers reject an empty ETag before
      // loading.
      this.Id = id;
      this.ETag = eTag;
    }

    /// <summary>
    /// Gets or sets the identifier as they are represented as strings on the outside (e.g. JSON, URL).
    /// </summary>
    [Identifier("AccountAppointmentSettings")]
    public override sealed string Id { get; set; }
  }
}
