namespace Bratalor.Central.Cloud.Domain.Common
{
    using Bratalor.Central.Cloud.Domain.Common.Models;

    /// <summary>
    /// Keeps the alias list of a renamed entity. All comparisons use full normalization, so names
    /// that differ only in ways the normalizer removes count as equal.
    /// </summary>
    public static class AliasManager
    {
        public static IEnumerable<string> UpdateAliases(IEnumerable<string> aliases, string newName, string oldName)
        {
            if (string.IsNullOrEmpty(newName) && string.IsNullOrEmpty(oldName))
            {
                return aliases;
            }

            // When the normalized names match, nothing is renamed and the aliases come back
            // unchanged, including null.
            if (StringNormalizer.Normalize(oldName, StringNormalizerLevelEnum.Full) != StringNormalizer.Normalize(newName, StringNormalizerLevelEnum.Full))
            {
                // some of the oldname is going to be moved to aliases
                if (aliases == null || !aliases.Any())
                {
                    if (string.IsNullOrEmpty(oldName)) // no alias but is being sent from Salesforce so just remove alias and overwrite existing name
                    {
                        return null;
                    }
                    else
                    {
                        // no alias create one with the old name
                        return new List<string> { oldName };
                    }
                }
                else
                {
                    // Works on a copy so the caller's sequence is never changed.
                    var newAlias = new List<string>(aliases);

                    // add increment old name to alias if not already there
                    if (!string.IsNullOrEmpty(oldName) && newAlias.All(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full) != StringNormalizer.Normalize(oldName, StringNormalizerLevelEnum.Full)))
                    {
                        newAlias.Add(oldName);
                    }

                    // if new name is a current alias remove it from aliases and overwrite current name
                    if (!string.IsNullOrEmpty(newName) && newAlias.Any(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full) == StringNormalizer.Normalize(newName, StringNormalizerLevelEnum.Full)))
                    {
                        // Removing after the add means that when old and new names normalize the
                        // same, the old name would not remain. That case has already returned
                        // above, though.
                        newAlias = newAlias.Where(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full) != StringNormalizer.Normalize(newName, StringNormalizerLevelEnum.Full)).ToList();
                    }

                    return newAlias;
                }
            }

            return aliases;
        }
    }
}
