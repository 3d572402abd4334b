// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a scan session.
namespace Bratalor.Pro.WebClient.Domain.Session.Models;

public class SessionResponse
{
    public DateTime StartDate { get; set; }
    public string ProductId { get; set; }
}
