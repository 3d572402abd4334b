// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): one in-memory store of clinics, clients, products, add-ons, sessions, employees and licences, loaded from a JSON data file.
using Bratalor.Pro.WebClient.Domain.Client.Models;
using Bratalor.Pro.WebClient.Domain.Clinic.Models;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;
using Bratalor.Pro.WebClient.Domain.Owner;
using Bratalor.Pro.WebClient.Domain.Product.Models;
using Bratalor.Pro.WebClient.Domain.ProductAddon.Models;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Models;
using Bratalor.Pro.WebClient.Domain.Session.Models;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Pro.WebClient.Domain;

public class ProStore
{
    public object Lock { get; } = new();

    public List<ProClinic> Clinics { get; set; } = new();
    public List<ProClient> Clients { get; set; } = new();
    public List<ProSession> Sessions { get; set; } = new();
    public List<ProductResponse> Products { get; set; } = new();
    public List<ProductAddonResponse> ProductAddons { get; set; } = new();
    public List<ClinicEmployeeResponse> ClinicEmployees { get; set; } = new();
    public List<ProductLicenseResponse> ProductLicenses { get; set; } = new();

    // The file holds one list per record type, named as the lists above, e.g.
    // {"Clinics":[{"Id":"c1","Name":"..."}],"Clients":[{"ClinicId":"c1","PersonInfo":{...}}],"Sessions":[{"ClinicId":"c1","StartDate":"...","ProductId":"p1"}],"Products":[{"Id":"p1","Name":"..."}]}
    public void Load(string jsonFile)
    {
        lock (Lock)
        {
            JsonConvert.PopulateObject(File.ReadAllText(jsonFile), this);
            foreach (var clinic in Clinics)
                clinic.EntityActivity ??= StoreHelpers.Touch(null);
            foreach (var client in Clients)
                client.EntityActivity ??= StoreHelpers.Touch(null);
        }
    }

    // New ids are Guids, so they never meet the ids of the data file.
    public string NewId() => Guid.NewGuid().ToString();

    public ProClinic GetClinic(string id) =>
        Clinics.FirstOrDefault(c => c.Id == id) ?? throw new ObjectNotFoundException($"Clinic {id} not found");
}

public class ProClinic : ClinicResponse
{
    public string Owner { get; set; }
    public OwnerContactInfoDto OwnerContactInfo { get; set; }
}

public class ProClient : ClientResponse
{
    public string ClinicId { get; set; }
}

public class ProSession : SessionResponse
{
    public string ClinicId { get; set; }
}
