// Stand-in for the CloudCore framework's cloud database and blob storage: in memory.
using System.Reflection;

namespace ZettaVision.CloudCore.Domain.Storage;

/// <summary>
/// Builds a document path from the [Identifier] properties of an identifier, aggregate or query:
/// parent keys first (base class first, then as declared), the property named Id last: `Accounts/1/Scans/2`.
/// </summary>
public static class IdentifierPath
{
    public static string Of(object value)
    {
        if (value == null) throw new ArgumentNullException(nameof(value));
        var parts = Properties(value.GetType())
            .Select(p => $"{p.Attribute.CollectionName}/{p.Property.GetValue(value)}");
        return string.Join("/", parts);
    }

    /// <summary>The collection a type addresses: its class-level [Identifier], else that of its Id property.</summary>
    public static string CollectionOf(Type type)
    {
        var onClass = (IdentifierAttribute)Attribute.GetCustomAttribute(type, typeof(IdentifierAttribute), true);
        return onClass?.CollectionName ?? Properties(type).LastOrDefault().Attribute?.CollectionName;
    }

    private static List<(PropertyInfo Property, IdentifierAttribute Attribute)> Properties(Type type)
    {
        var chain = new List<Type>();
        for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
        var result = new List<(PropertyInfo Property, IdentifierAttribute Attribute)>();
        foreach (var declaring in chain)
        {
            var declared = declaring.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                .OrderBy(p => p.MetadataToken);
            foreach (var property in declared)
            {
                // The most derived declaration of a name wins (an override or `new` Id replaces the base one).
                var attribute = (IdentifierAttribute)Attribute.GetCustomAttribute(property, typeof(IdentifierAttribute), true);
                var index = result.FindIndex(r => r.Property.Name == property.Name);
                if (index >= 0)
                {
                    result[index] = (property, attribute ?? result[index].Attribute);
                }
                else if (attribute != null)
                {
                    result.Add((property, attribute));
                }
            }
        }

        return result.Where(r => r.Attribute != null)
            .OrderBy(r => r.Property.Name == "Id" ? 1 : 0)
            .ToList();
    }
}
