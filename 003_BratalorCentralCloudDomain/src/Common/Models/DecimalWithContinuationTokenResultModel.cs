namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// A sum over one page; ContinuationToken is null on the last page.
    /// </summary>
    public class DecimalWithContinuationTokenResultModel
    {
        public decimal Value { get; set; }

        public string ContinuationToken { get; set; }
    }
}
