// Stand-in for the CloudCore framework's cloud database and blob storage: in memory.
using System.Collections;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace ZettaVision.CloudCore.Domain.Storage;

/// <summary>
/// Answers a query object by convention over the models of its collection: `XOnOrAfter` ≥, `XBefore` &lt;,
/// `XAfter` &gt;, `XOnOrBefore` ≤ (on model X or XDate, else on AggregateInfo), `XIds` contains (model XId, or Id),
/// `Statuses`/`Types` contain (model Status/Type), `SearchText` in any string, a list against a model list: holds any of
/// its values, and equality on the other properties the model also has. Properties the model lacks are ignored. Paging by PageParameters.
/// </summary>
public static class QueryFilter
{
    private static readonly (string Suffix, Func<int, bool> Test)[] Ranges =
    {
        ("OnOrAfter", c => c >= 0), ("OnOrBefore", c => c <= 0), ("Before", c => c < 0), ("After", c => c > 0),
    };

    private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;

    public static PagedResult<TModel> Find<TModel>(DocumentStore store, object query, string collectionName = null)
    {
        collectionName ??= IdentifierPath.CollectionOf(query.GetType());
        var models = store.Collection(collectionName).Select(d => d.ToModelJson());
        var matches = Filter(models, query, typeof(TModel)).ToList();

        var page = query.GetType().GetProperty("PageParameters")?.GetValue(query) as PageParametersModel;
        var offset = int.TryParse(page?.ContinuationToken, out var start) ? start : 0;
        var max = page?.MaxItemCount ?? 100;
        return new PagedResult<TModel>
        {
            Items = matches.Skip(offset).Take(max).Select(StoreJson.ToObject<TModel>).ToList(),
            ContinuationToken = offset + max < matches.Count ? (offset + max).ToString() : null,
            Count = matches.Count,
        };
    }

    public static TModel GetById<TModel>(DocumentStore store, object query)
    {
        var path = IdentifierPath.Of(query);
        var document = store.Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.");
        return document.ToModel<TModel>();
    }

    public static IEnumerable<TModel> All<TModel>(DocumentStore store, string collectionName) =>
        store.Collection(collectionName).Select(d => d.ToModel<TModel>()).ToList();

    /// <summary>The models (as JSON of modelType) that match every non-null property of the query.</summary>
    public static IEnumerable<JObject> Filter(IEnumerable<JObject> models, object query, Type modelType)
    {
        var tests = new List<Func<JObject, bool>>();
        foreach (var property in query.GetType().GetProperties())
        {
            var value = property.GetIndexParameters().Length > 0 ? null : property.GetValue(query);
            if (value != null && property.Name != "PageParameters" && Test(property.Name, value, modelType) is { } test)
            {
                tests.Add(test);
            }
        }

        return models.Where(m => tests.All(t => t(m)));
    }

    /// <summary>The test for one query property, or null when the model has no field for it.</summary>
    private static Func<JObject, bool> Test(string name, object value, Type modelType)
    {
        var wanted = StoreJson.ToJToken(value);
        if (name == "SearchText")
        {
            var text = (string)value;
            return m => m.Descendants().OfType<JValue>()
                .Any(v => v.Type == JTokenType.String && ((string)v).Contains(text, StringComparison.OrdinalIgnoreCase));
        }

        foreach (var (suffix, test) in Ranges)
        {
            var field = name.EndsWith(suffix) && wanted is JValue ? name[..^suffix.Length] : null;
            if (!string.IsNullOrEmpty(field) && Resolve(modelType, field, field + "Date") is { } path)
            {
                return m => m.SelectToken(path) is JValue v && v.Type != JTokenType.Null && test(Compare(v, wanted));
            }
        }

        if (value is IEnumerable and not string && wanted is JArray list)
        {
            var single = name.EndsWith("Ids") || name.EndsWith("Types") ? name[..^1] : name.EndsWith("Statuses") ? name[..^2] : null;
            if (single != null && Resolve(modelType, single) is { } one)
            {
                return m => m.SelectToken(one) is { } token && list.Any(w => Equal(token, w));
            }
        }

        return Resolve(modelType, name) is { } same ? m => m.SelectToken(same) is { } token && Equal(token, wanted) : null;
    }

    /// <summary>The JSON path of the first named model property (case-insensitive), else of one in AggregateInfo (`LastXDate` too).</summary>
    private static string Resolve(Type modelType, params string[] names)
    {
        foreach (var name in names)
        {
            if (Property(modelType, name) is { } property) return property.Name;
        }

        if (Property(modelType, "AggregateInfo")?.PropertyType is { } info)
        {
            foreach (var name in names.Concat(names.Select(n => $"Last{n}Date")))
            {
                if (Property(info, name) is { } property) return $"AggregateInfo.{property.Name}";
            }
        }

        return null;
    }

    private static System.Reflection.PropertyInfo Property(Type type, string name) =>
        type.GetProperties(Flags).FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

    private static bool Equal(JToken model, JToken wanted)
    {
        if (model is JArray items && wanted is JValue) return items.Any(i => Equal(i, wanted));
        if (model is JArray held && wanted is JArray asked) return asked.Any(w => held.Any(i => Equal(i, w)));
        if (model is JValue a && wanted is JValue b) return a.Type != JTokenType.Null && Compare(a, b) == 0;
        return JToken.DeepEquals(model, wanted);
    }

    private static int Compare(JValue model, JToken wanted)
    {
        var other = (JValue)wanted;
        if (model.Type == JTokenType.String && other.Type == JTokenType.String)
        {
            return string.Compare((string)model, (string)other, StringComparison.OrdinalIgnoreCase);
        }

        try
        {
            return model.CompareTo(other);
        }
        catch (Exception)
        {
            return string.Compare(model.ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
