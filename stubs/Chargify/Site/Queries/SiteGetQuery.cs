// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Site.Queries;

public class SiteGetQuery
{
}
