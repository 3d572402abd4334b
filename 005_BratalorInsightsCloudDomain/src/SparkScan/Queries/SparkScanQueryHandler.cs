/*
 * Answers read queries for spark scans. Each handler checks its required account, client and id
 * strings, fetches data through the reader, and runs SparkScanPropertyCalculator on the models
 * before returning them. The active-scan and voice-image queries call the other handlers instead
 * of the reader, so they get the same checks and calculated properties.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Queries
{
  using System.Linq;
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure;
  using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
  using ZettaVision.CloudCore.Domain;
  using ZettaVision.CloudCore.Domain.Exceptions;
  using ZettaVision.CloudCore.Domain.Models;
  using Bratalor.Insights.Cloud.Domain.SparkScan.CalculatedProperties;

  public class SparkScanQueryHandler : ISparkScanQueryHandler
  {
    /// <summary>
    /// Storage access for single scans, pages and next ids; every query reaches storage through it.
    /// </summary>
    private readonly ISparkScanReader sparkScanReader;
    /// <summary>
    /// Turns a voice FFT model into image bytes; only the voice image query uses it.
    /// </summary>
    private readonly ISparkScanVoiceImageGenerator sparkScanVoiceImageGenerator;


    public SparkScanQueryHandler(ISparkScanReader sparkScanReader, ISparkScanVoiceImageGenerator sparkScanVoiceImageGenerator)
    {
      this.sparkScanReader = sparkScanReader;
      this.sparkScanVoiceImageGenerator = sparkScanVoiceImageGenerator;
    }

    public async Task<SparkScanModel> HandleAsync(SparkScanGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
    {
      // Checks run before the read, so a missing key fails without touching storage.
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));
      RequiredStringValidator.Validate(query.Id, nameof(query.Id));

      var sparkScan = await this.sparkScanReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

      // Calls the calculator without a time argument, unlike the paged query.
      SparkScanPropertyCalculator.AddProperties(sparkScan);

      return sparkScan;
    }

    public async Task<PagedResult<SparkScanModel>> HandleAsync(SparkScanGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
    {
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

      var sparkScans = await this.sparkScanReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

      // One timestamp is taken before the loop, so every item on the page is judged against the
      // same instant.
      var now = DateTime.UtcNow;
      // A page with null Items is returned as it is.
      if (sparkScans.Items != null)
      {
        foreach (var sparkScan in sparkScans.Items)
        {
          SparkScanPropertyCalculator.AddProperties(sparkScan, now);
        }
      }

      return sparkScans;
    }

    public async Task<string> HandleAsync(SparkScanGetNextIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
    {
      // Only checks the account and client, then returns whatever id the reader produces.
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

      return await this.sparkScanReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<SparkScanModel> HandleAsync(SparkScanGetActiveQuery query, CancellationToken cancellationToken = default(CancellationToken))
    {
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

      string continuationToken = null;
      SparkScanModel lastCompleted = null;

      // Asks for Completed scans one per page and follows continuation tokens past empty pages. It
      // stops at the first page with an item or when no token remains. For example, if an empty
      // first page returns token "a", the next request uses "a", and if that page holds scan X, X
      // is taken.
      while (true)
      {
        var sparkScans = await this.HandleAsync(new SparkScanGetAllQuery()
        {
          AccountId = query.AccountId,
          ClientId = query.ClientId,
          Status = SparkScanStatusEnum.Completed,
          PageParameters = new PageParametersModel()
          {
            MaxItemCount = 1,
            ContinuationToken = continuationToken
          }
        }, cancellationToken).ConfigureAwait(false);

        if (sparkScans.Items != null && sparkScans.Items.Any())
        {
          lastCompleted = sparkScans.Items.First();
          break;
        }
        else if (sparkScans.ContinuationToken == null)
        {
          break;
        }

        continuationToken = sparkScans.ContinuationToken;
      }

      // A missing scan and an expired first completed scan both report not found; the search does
      // not move past an expired scan. Expired is read after the paged query has run the
      // calculator on that scan.
      if (lastCompleted == null)
      {
        throw new ObjectNotFoundException("Active not found");
      }
      else if (lastCompleted.Expired)
      {
        throw new ObjectNotFoundException("Active not found");
      }

      return lastCompleted;
    }

    public async Task<byte[]> HandleAsync(SparkScanGetVoiceImageQuery query, CancellationToken cancellationToken = default(CancellationToken))
    {
      ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));
      ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(query.Id, nameof(query.Id));

      // Goes through the by-id handler, so its validation and calculated properties apply first.
      var sparkScan = await this.HandleAsync(new SparkScanGetByIdQuery()
      {
        AccountId = query.AccountId,
        ClientId = query.ClientId,
        Id = query.Id
      }, cancellationToken).ConfigureAwait(false);

      // A scan with no voice data has nothing to render, so it is reported as not found.
      if (sparkScan.Voice == null)
      {
        throw new ObjectNotFoundException($"Spark Scan {sparkScan.AccountId}.{sparkScan.Id} Voice is not found.");
      }

      return this.sparkScanVoiceImageGenerator.GenerateImage(sparkScan.Voice.FastFourierTransform);
    }
  }
}
