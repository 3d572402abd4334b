using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Backend.Common;

namespace Backend.Lucid.Common;

/// <summary>The Lucid cache, in this host's memory.</summary>
public class Cache : HostCache, ICache
{
}
