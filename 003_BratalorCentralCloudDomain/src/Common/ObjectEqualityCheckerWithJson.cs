using Newtonsoft.Json.Linq;

namespace Bratalor.Central.Cloud.Domain.Common
{
    /// <summary>
    /// Compares two objects by their JSON: equal when every property has the same value.
    /// </summary>
    public static class ObjectEqualityCheckerWithJson
    {
        public static bool AreEqual(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }

            return JToken.DeepEquals(JToken.FromObject(a), JToken.FromObject(b));
        }
    }
}
