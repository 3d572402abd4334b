/*
 * Per-clinic file storage. One call adds a main library file and returns a string, and the other
 * adds or updates contact info.
 */
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Infrastructure;

public interface IProClinicFileRepository
{
	Task<string> AddMainLibraryFileAsync(string clinicId);
	Task AddOrUpdateContactInfoFileAsync(string clinicId, CustomerContactInfoModel customerContactInfoModel);
}
