namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// A spreadsheet of every client matching the query.
    /// </summary>
    public class ClientGetExcelFileQuery
    {
        public ClientGetAllQuery Query { get; set; }
    }
}
