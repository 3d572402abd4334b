/*
 * Matches a worksheet header against an expected column name and its aliases, after normalizing
 * both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class ExcelColumnNameMatcher
{
public static string NormalizeColumnName(string columnName)
{
if (string.IsNullOrEmpty(columnName))
{
return null;
}

// Lowercasing and dropping spaces and underscores turns "First_Name", "first name" and "FIRSTNAME"
// all into "firstname"; a header made only of spaces or underscores becomes null.
columnName = columnName.ToLowerInvariant().Replace(" ", string.Empty).Replace("_", string.Empty);
if (string.IsNullOrEmpty(columnName))
{
return null;
}

return columnName;
}

public static bool IsMatch(string worksheetColumnName, string columnName, IEnumerable<string> columnAliases = null)
{
var worksheetColumnNameToUse = NormalizeColumnName(worksheetColumnName);
// A header that normalizes to nothing never matches any name or alias.
if (string.IsNullOrEmpty(worksheetColumnNameToUse))
{
return false;
}

var aliases = new HashSet<string>();

var normalizedName = NormalizeColumnName(columnName);
if (string.IsNullOrEmpty(normalizedName) == false)
{
aliases.Add(normalizedName);
}

if (columnAliases != null && columnAliases.Any())
{
foreach (var item in columnAliases)
{
var alias = NormalizeColumnName(item);
if (string.IsNullOrEmpty(alias) == false)
{
aliases.Add(alias);
}
}
}

return aliases.Contains(worksheetColumnNameToUse);
}
}
}
