// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Common.Models;

public enum SortEnum { Asc, ASC, Ascending, Desc, Descending, CreatedAtDesc }

public enum DateFieldEnum { CreatedAt, UpdatedAt, Updated, LastModifiedAt }
