/*
 * Copies the Insights settings out of IConfiguration into read-only objects, one per settings
 * area, each behind its own interface. Each constructor reads its keys once, so a configuration
 * change made after an object is built does not reach it. A missing key gives null for a string
 * property and 0 for the two numbers.
 */
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using System.Globalization;

namespace Backend.Insights.Common;

// The Insights settings, from the "Insights" section of Backend/appsettings.json.
public class CustomerPortalConfiguration : ICustomerPortalConfiguration
{
    /// <summary>
    /// Keys are read as given. An absent key leaves its property null, and nothing here checks for
    /// that.
    /// </summary>
    public CustomerPortalConfiguration(IConfiguration configuration)
    {
        BaseUrl = configuration["Insights:CustomerPortal:BaseUrl"];
        AssociateInvitationTokenSecret = configuration["Insights:CustomerPortal:AssociateInvitationTokenSecret"];
        InvitationTokenSalt = configuration["Insights:CustomerPortal:InvitationTokenSalt"];
        ClientCreateTokenSalt = configuration["Insights:CustomerPortal:ClientCreateTokenSalt"];
        AppointmentConfirmationTokenSalt = configuration["Insights:CustomerPortal:AppointmentConfirmationTokenSalt"];
        ClientTokenSalt = configuration["Insights:CustomerPortal:ClientTokenSalt"];
        TextVerificationSecret = configuration["Insights:CustomerPortal:TextVerificationSecret"];
        ProgramRunTokenKey = configuration["Insights:CustomerPortal:ProgramRunTokenKey"];
    }

    public string BaseUrl { get; }

    public string AssociateInvitationTokenSecret { get; }

    public string InvitationTokenSalt { get; }

    public string ClientCreateTokenSalt { get; }

    public string AppointmentConfirmationTokenSalt { get; }

    public string ClientTokenSalt { get; }

    public string TextVerificationSecret { get; }

    public string ProgramRunTokenKey { get; }
}

public class CdnConfiguration : ICdnConfiguration
{
    public CdnConfiguration(IConfiguration configuration)
    {
        BaseUrl = configuration["Insights:Cdn:BaseUrl"];
    }

    public string BaseUrl { get; }
}

public class PandaDocConfiguration : IPandaDocConfiguration
{
    public PandaDocConfiguration(IConfiguration configuration)
    {
        // An absent key yields 0, and text that is not an integer throws when the object is built.
        TemplateVersion = configuration.GetValue<int>("Insights:PandaDoc:TemplateVersion");
    }

    public int TemplateVersion { get; }
}

public class AppointmentConfiguration : IAppointmentConfiguration
{
    public AppointmentConfiguration(IConfiguration configuration)
    {
        // Parsed with the invariant culture, so "2.5" means two and a half on any server locale.
        // An absent key counts as "0", and non-numeric text throws FormatException.
        BratalorFeePercentage = decimal.Parse(configuration["Insights:Appointment:BratalorFeePercentage"] ?? "0", CultureInfo.InvariantCulture);
    }

    public decimal BratalorFeePercentage { get; }
}
