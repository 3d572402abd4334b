using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Backend.Common;

namespace Backend.Central.Common;

/// <summary>The Central cache, in this host's memory.</summary>
public class Cache : HostCache, ICache
{
}
