using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Bratalor.Central.Cloud.Domain.User.Models;

/// <summary>
///     Central User's role enum
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum CentralUserRoleEnum
{
    /// <summary>
    ///     System administrator role, only role and it cannot be assigned using the role system
    /// </summary>
    [Description("SYSTEM ADMIN")]
    CentralSystemAdmin,

    /// <summary>
    ///     Central Administrator role base with no powers, any type of administrator role automatically gain this role
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR")]
    CentralAdministrator,

    /// <summary>
    ///     Give full admin access to the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - ADMIN")]
    CentralAdministratorAdmin,

    /// <summary>
    ///     Give access to activate and deactivate content on the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - CONTENT MANAGER")]
    CentralAdministratorContentManager,

    /// <summary>
    ///     Give access to add and manage customers on the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - CUSTOMER MANAGER")]
    CentralAdministratorCustomerManager,

    /// <summary>
    ///     Give access to Chargify on the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - CHARGIFY MANAGER")]
    CentralAdministratorChargifyManager,

    /// <summary>
    ///     Give access to System configuration on the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - SYSTEM MANAGER")]
    CentralAdministratorSystemManager,

    /// <summary>
    ///     Give access to Create users on the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - USER MANAGER")]
    CentralAdministratorUserManager,

    /// <summary>
    ///     Give access to Create payment plans on the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - PAYMENT PLAN MANAGER")]
    CentralAdministratorPaymentPlanManager,

    /// <summary>
    ///     Give access to manage promotions on the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - PROMOTION MANAGER")]
    CentralAdministratorPromotionManager,

    /// <summary>
    ///     Give access to Account Services on the Lucid Website
    /// </summary>
    [Description("CENTRAL ADMINISTRATOR - ACCOUNT SERVICES")]
    CentralAdministratorAccountServices,
}
