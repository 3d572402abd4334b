// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): credit memo queries.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.NetSuite2.Domain.CreditMemo.Queries;

public class CreditMemoGetByIdQuery
{
    public string Id { get; set; }
}

public class CreditMemoGetAllSummariesQuery
{
    public PageParametersModel PageParameters { get; set; }

    // A SuiteQL condition; the stand-in reads its "field='value'" terms joined by "and".
    public string SqlWhere { get; set; }
}
