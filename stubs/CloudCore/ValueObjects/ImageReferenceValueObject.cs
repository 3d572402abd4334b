// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.Models;

namespace ZettaVision.CloudCore.Domain.ValueObjects;

/// <summary>An image reference as kept inside an aggregate; fixed once made.</summary>
public class ImageReferenceValueObject
{
    [JsonConstructor]
    private ImageReferenceValueObject()
    {
    }

    public ImageReferenceValueObject(ImageReferenceModel model)
    {
        if (model == null)
            throw new ArgumentNullException(nameof(model));
        Url = model.Url;
        Width = model.Width;
        Height = model.Height;
        Length = model.Length;
        Md5Hash = model.Md5Hash;
        ContentType = model.ContentType;
    }

    [JsonProperty]
    public string Url { get; private set; }

    [JsonProperty]
    public int Width { get; private set; }

    [JsonProperty]
    public int Height { get; private set; }

    [JsonProperty]
    public long Length { get; private set; }

    [JsonProperty]
    public string Md5Hash { get; private set; }

    [JsonProperty]
    public string ContentType { get; private set; }
}
