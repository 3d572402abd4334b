using System.Text;
using Backend.Central.Common;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using Newtonsoft.Json;

namespace Backend.Central.CustomerProImport;

/// <summary>
/// Stand-in for the Pro clinics' file storage: a clinic's main library starts as an empty library file, each one
/// a new version (the version is returned); the contact info file is JSON, replaced on each call.
/// </summary>
public class ProClinicFileRepository : IProClinicFileRepository
{
    private readonly CentralFiles files;

    public ProClinicFileRepository(CentralFiles files)
    {
        this.files = files;
    }

    public Task<string> AddMainLibraryFileAsync(string clinicId)
    {
        var version = DateTime.UtcNow.ToString("yyyyMMddHHmmssfffffff");
        files.Add($"proclinics/{clinicId}/library/main/{version}", Encoding.UTF8.GetBytes("{\"Items\":[]}"));
        return Task.FromResult(version);
    }

    public Task AddOrUpdateContactInfoFileAsync(string clinicId, CustomerContactInfoModel customerContactInfoModel)
    {
        files.Put($"proclinics/{clinicId}/contactinfo.json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(customerContactInfoModel)));
        return Task.CompletedTask;
    }
}
