namespace Bratalor.Central.Cloud.Domain
{
    /// <summary>
    /// Names of the collections that queries name through a constant.
    /// </summary>
    public static class CollectionNames
    {
        public const string ChargifyCompass2Products = "ChargifyCompass2Products";

        public const string ChargifyCompass5Products = "ChargifyCompass5Products";
    }
}
