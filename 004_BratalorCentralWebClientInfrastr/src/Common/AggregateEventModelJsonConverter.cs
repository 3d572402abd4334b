/*
 * Rebuilds an AggregateEventModel from JSON in two passes. The plain fields are read into
 * AggregateEventWithoutRequestModel, then the Request object is deserialized into the CLR type
 * named by RequestType, so the request keeps its concrete type. Writing emits the model's ToString
 * result as a single JSON value.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
  public class AggregateEventModelJsonConverter : JsonConverter<AggregateEventModel>
  {
    public override AggregateEventModel ReadJson(JsonReader reader, Type objectType, [AllowNull] AggregateEventModel existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
      JObject aggEventJObject = JObject.Load(reader);
            // Json.NET ignores the Request member here by default because the target class has no
            // such property. This pass uses default settings, not the serializer passed in.
            AggregateEventWithoutRequestModel eventWithoutRequestModel = JsonConvert.DeserializeObject<AggregateEventWithoutRequestModel>(aggEventJObject.ToString());

      var requestJobject = aggEventJObject["Request"].ToString();
      var model = new AggregateEventModel()
      {
        AggregateId = eventWithoutRequestModel.AggregateId,
        Id = eventWithoutRequestModel.Id,
        RequestType = eventWithoutRequestModel.RequestType,
        RequestTypeDisplayName = eventWithoutRequestModel.RequestTypeDisplayName,
        ETag = eventWithoutRequestModel.ETag,
        AggregateInfo = eventWithoutRequestModel.AggregateInfo,
      };
      // A JSON null Request turns into an empty string and leaves Request unset.
      if (!string.IsNullOrEmpty(requestJobject))
      {
        // Type.GetType needs an assembly-qualified name unless the type lives in the calling
        // assembly or mscorlib. A type that doesn't resolve, or that doesn't implement
        // IAggregateRequest, leaves Request null.
        Type type = Type.GetType(model.RequestType);
        if (type != null && typeof(IAggregateRequest).IsAssignableFrom(type))
        {
          model.Request = JsonConvert.DeserializeObject(requestJobject, type) as IAggregateRequest;
        }
      }

      return model;
    }

    public override void WriteJson(JsonWriter writer, [AllowNull] AggregateEventModel value, JsonSerializer serializer)
    {
      writer.WriteValue(value.ToString());
    }
  }

  public class AggregateEventWithoutRequestModel
  {
    public string AggregateId { get; set; }
    public string Id { get; set; }
    public string RequestType { get; set; }
    public string RequestTypeDisplayName { get; set; }
    public string ETag { get; set; }
    public AggregateInfoModel AggregateInfo { get; set; }
  }
}
