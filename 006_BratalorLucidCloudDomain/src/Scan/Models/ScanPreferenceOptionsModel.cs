/*
 * Choices offered when setting scan preferences: id and name pairs for regions, categories and
 * account groups, plus a ScanPreferencesModel under LastPreferences.
 */
using System.Collections.Generic;

using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanPreferenceOptionsModel
{
    public IEnumerable<IdNameModel> ProductRegions { get; set; }

    public IEnumerable<IdNameModel> ProductCategories { get; set; }

    public IEnumerable<IdNameModel> AccountProductGroups { get; set; }

    public IEnumerable<IdNameModel> AccountServiceGroups { get; set; }

    public ScanPreferencesModel LastPreferences { get; set; }
}
