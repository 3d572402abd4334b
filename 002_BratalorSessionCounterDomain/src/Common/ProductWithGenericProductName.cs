/*
 * Pairs a product's id and name with the generic product names it maps to.
 */
using System.Collections.Generic;

namespace Bratalor.SessionCounter.Domain.Common;

public class ProductWithGenericProductName
{
    public string Id { get; set; }
    public IEnumerable<string> GenericProductNames { get; set; }
    public string Name { get; set; }
}
