/*
 * Maps a software product id to a system id; the match is exact, and any other value, including
 * null, maps to "pro".
 */
namespace Bratalor.Central.Cloud.Domain.SoftwareProduct
{
    public static class SoftwareProductSystemIdMapper
    {
        public static string GetSystemId(string softwareProductId)
        {
            return softwareProductId switch
            {
                "insights" => "insights",
                "compass2" => "compass",
                "link_business" => "lucid",
                "link_personal" => "lucid",
                _ => "pro"
            };
        }
    }
}
