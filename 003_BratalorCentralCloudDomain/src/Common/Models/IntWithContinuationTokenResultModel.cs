namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// A count over one page; ContinuationToken is null on the last page.
    /// </summary>
    public class IntWithContinuationTokenResultModel
    {
        public int Value { get; set; }

        public string ContinuationToken { get; set; }
    }
}
