using System.Security.Cryptography;
using System.Text;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

namespace Backend.Lucid.Common;

/// <summary>
/// The same signature always gives the same ratio, from 0 up to 100: the first 8 bytes of its SHA-256 hash as a
/// fraction of 2^64, times 100.
/// </summary>
public class DeviationRatioCalculator : IDeviationRatioCalculator
{
    public double Calculate(string signature) =>
        BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(signature ?? string.Empty)), 0) / 18446744073709551616.0 * 100.0;
}
