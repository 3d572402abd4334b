// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): accounts, partners and commissions, loaded from a JSON data file and kept in memory.
using Bratalor.Salesforce.Domain.Account.Commands.Requests;
using Bratalor.Salesforce.Domain.Commission.Models;
using Bratalor.Salesforce.Domain.Partner.Models;
using Newtonsoft.Json;

namespace Bratalor.Salesforce.Domain;

public class SalesforceStore
{
    public object Lock { get; } = new();

    public List<SalesforceAccount> Accounts { get; set; } = new();

    public List<SalesforcePartner> Partners { get; set; } = new();

    public List<SalesforceCommission> Commissions { get; set; } = new();

    // The file holds {"Accounts":[...],"Partners":[...],"Commissions":[...]} with the fields of the classes below.
    public void Load(string jsonFile)
    {
        lock (Lock)
            JsonConvert.PopulateObject(File.ReadAllText(jsonFile), this);
    }
}

public class SalesforceAccount
{
    public string Id { get; set; }
    public string ChargifyCustomerId { get; set; }
    public AccountUpdateMetricsRequest Metrics { get; set; }
}

public class SalesforcePartner : PartnerModel
{
    public string AccountId { get; set; }
    public bool SyncedToChargify { get; set; }
}

public class SalesforceCommission : CommissionSummaryModel
{
    public string ReferredById { get; set; }
}
