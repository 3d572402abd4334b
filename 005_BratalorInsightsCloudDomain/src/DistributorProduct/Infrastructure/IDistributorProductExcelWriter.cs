/*
 * Builds an Excel file for one distributor from its products and a sequence of metadata items. The
 * file is returned synchronously as a byte array.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure
{
    public interface IDistributorProductExcelWriter
    {
        byte[] GetFileAsBytes(DistributorModel distributor, IEnumerable<DistributorProductModel> distributorProducts, IEnumerable<MetadataItemModel> metadata);
    }
}
