// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): one in-memory store of accounts, clients, products, sessions and licences, loaded from a JSON data file.
using Bratalor.Compass.WebClient.Domain.Account.Models;
using Bratalor.Compass.WebClient.Domain.Client.Models;
using Bratalor.Compass.WebClient.Domain.Common;
using Bratalor.Compass.WebClient.Domain.License.Models;
using Bratalor.Compass.WebClient.Domain.Product.Models;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Compass.WebClient.Domain;

public class CompassStore
{
    public object Lock { get; } = new();

    public List<CompassAccount> Accounts { get; set; } = new();
    public List<CompassClient> Clients { get; set; } = new();
    public List<CompassSession> Sessions { get; set; } = new();
    public List<ProductResponse> Products { get; set; } = new();
    public List<LicenseResponse> Licenses { get; set; } = new();

    // The file holds one list per record type, named as the lists above, e.g.
    // {"Accounts":[{"Id":"a1","AccountName":"..."}],"Clients":[{"AccountId":"a1","PersonInfo":{...}}],"Sessions":[{"AccountId":"a1","StartDate":"..."}],"Products":[{"Id":"p1","Name":"..."}]}
    public void Load(string jsonFile)
    {
        lock (Lock)
        {
            JsonConvert.PopulateObject(File.ReadAllText(jsonFile), this);
            foreach (var client in Clients)
                client.EntityActivity ??= StoreHelpers.Touch(null);
        }
    }

    // New ids are Guids, so they never meet the ids of the data file.
    public string NewId() => Guid.NewGuid().ToString();

    public CompassAccount GetAccount(string id) =>
        Accounts.FirstOrDefault(a => a.Id == id) ?? throw new ObjectNotFoundException($"Account {id} not found");
}

public class CompassAccount : AccountResponse
{
    public string Owner { get; set; }
    public EntityActivityDto EntityActivity { get; set; }
}

public class CompassClient : ClientResponse
{
    public string AccountId { get; set; }
}

public class CompassSession
{
    public string AccountId { get; set; }
    public DateTimeOffset StartDate { get; set; }
}
