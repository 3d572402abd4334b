// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using System.Reflection;

namespace ZettaVision.CloudCore.Domain;

/// <summary>
/// Builds the storage path of an identifier or query from its [Identifier] attributes: each marked property
/// gives "Collection/value" (parent keys in declaration order, `Id` last), and a marked class adds its own
/// collection at the end. E.g. AccountId=1 [Accounts], Id=2 [Scans] gives "Accounts/1/Scans/2"; a query class
/// marked [Identifier("Events")] with Id=2 [Scans] gives "Scans/2/Events". The path is qualified by the query's
/// namespace: "Bratalor.Lucid.Cloud.Domain.Scan.Queries:Scans/2/Events".
/// </summary>
public static class FullyQualifiedIdentifier
{
    public static string GetIdentifier(object query)
    {
        if (query == null)
            throw new ArgumentNullException(nameof(query));

        var type = query.GetType();
        var segments = new List<string>();
        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Select(p => (Property: p, Attribute: p.GetCustomAttribute<IdentifierAttribute>(true)))
            .Where(x => x.Attribute != null)
            .OrderBy(x => x.Property.Name == "Id" ? 1 : 0)
            .ThenBy(x => x.Property.DeclaringType == type ? 1 : 0)
            .ThenBy(x => x.Property.MetadataToken);

        foreach (var (property, attribute) in properties)
        {
            segments.Add(attribute.CollectionName);
            var value = property.GetValue(query);
            if (value != null)
                segments.Add(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        var classAttribute = type.GetCustomAttribute<IdentifierAttribute>(true);
        if (classAttribute != null)
            segments.Add(classAttribute.CollectionName);

        // Qualified by the query's domain (its namespace), as one event store serves every service.
        return $"{type.Namespace}:{string.Join("/", segments)}";
    }
}
