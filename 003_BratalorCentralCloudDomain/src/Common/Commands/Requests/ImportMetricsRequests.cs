namespace Bratalor.Central.Cloud.Domain.Common.Commands.Requests
{
    /// <summary>Counts one more run of an import.</summary>
    public class ImportMetricsIncrementRunCountRequest
    {
    }

    /// <summary>Counts one more forced run of an import.</summary>
    public class ImportMetricsIncrementForceRunCountRequest
    {
    }

    /// <summary>Counts one more completed run of an import.</summary>
    public class ImportMetricsIncrementCompletedCountRequest
    {
    }

    /// <summary>Counts one more failed run of an import.</summary>
    public class ImportMetricsIncrementErrorCountRequest
    {
    }
}
