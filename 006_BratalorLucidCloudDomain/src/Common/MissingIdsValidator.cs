using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class MissingIdsValidator
    {
        /// <summary>
        /// Every wanted id must be among the found ones; the first that is not names the failure.
        /// </summary>
        public static void Validate(string type, IEnumerable<string> wanted, IEnumerable<string> found)
        {
            var existing = new HashSet<string>(found ?? Enumerable.Empty<string>());
            var missing = wanted?.FirstOrDefault(id => !existing.Contains(id));
            if (missing != null)
            {
                throw new ObjectNotFoundException(type + " " + missing + " not found");
            }
        }
    }
}
