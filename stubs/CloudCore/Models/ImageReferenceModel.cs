// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Models;

/// <summary>A stored image: where it is and what it is.</summary>
public class ImageReferenceModel
{
    public string Url { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public long Length { get; set; }

    public string Md5Hash { get; set; }

    public string ContentType { get; set; }
}
