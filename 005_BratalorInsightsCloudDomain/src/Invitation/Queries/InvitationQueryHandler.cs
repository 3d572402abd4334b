/*
 * Answers read-side invitation queries by combining the invitation reader with the client and
 * program query handlers. Single lookups load one invitation, then resolve the client name either
 * from the prospect or from the client store, and the program name from a cached program query.
 * List queries either return one reader page or, when Paged is false, loop over every page in
 * batches of 1000. The detail list batches client and program lookups into one query each and
 * joins them through dictionaries. Invitation and schedule links are built synchronously from the
 * customer portal configuration's base URL and salted tokens.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
  using Bratalor.Insights.Cloud.Domain.Client.Models;
  using Bratalor.Insights.Cloud.Domain.Client.Queries;
  using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
  using Bratalor.Insights.Cloud.Domain.Invitation.Exceptions;
  using Bratalor.Insights.Cloud.Domain.Invitation.Infrastructure;
  using Bratalor.Insights.Cloud.Domain.Invitation.Models;
  using Bratalor.Insights.Cloud.Domain.Program.Models;
  using Bratalor.Insights.Cloud.Domain.Program.Queries;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using ZettaVision.CloudCore.Domain;
  using ZettaVision.CloudCore.Domain.Exceptions;
  using ZettaVision.CloudCore.Domain.Infrastructure;

  public class InvitationQueryHandler : IInvitationQueryHandler
  {
    /// <summary>
    /// Source of stored invitations; every invitation lookup in this class ends in one of its two
    /// HandleAsync overloads.
    /// </summary>
    private readonly IInvitationReader invitationReader;
    private readonly IClientQueryHandler clientQueryHandler;
    /// <summary>
    /// Supplies BaseUrl and the two token salts used by the URL builders.
    /// </summary>
    private readonly ICustomerPortalConfiguration customerPortalConfiguration;
    private readonly IProgramQueryHandler programQueryHandler;

    public InvitationQueryHandler(IInvitationReader invitationReader, IClientQueryHandler clientQueryHandler, ICustomerPortalConfiguration customerPortalConfiguration, IProgramQueryHandler programQueryHandler)
    {
      this.invitationReader = invitationReader;
      this.clientQueryHandler = clientQueryHandler;
      this.customerPortalConfiguration = customerPortalConfiguration;
      this.programQueryHandler = programQueryHandler;
    }

    public async Task<InvitationModel> HandleAsync(InvitationGetByIdQuery query, CancellationToken cancellationToken = default)
    {
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      RequiredStringValidator.Validate(query.Id, nameof(query.Id));

      return await this.invitationReader.HandleAsync(query).ConfigureAwait(false);
    }

    /// <summary>
    /// Builds on the by-id lookup, so the key checks happen there. The client name comes from the
    /// prospect when one is present; otherwise the client is loaded by Client.Id in the
    /// invitation's own account.
    /// </summary>
    public async Task<InvitationWithDetailsModel> HandleAsync(InvitationGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
      var result = new InvitationWithDetailsModel()
      {
        Invitation = await this.HandleAsync(new InvitationGetByIdQuery { AccountId = query.AccountId, Id = query.Id }).ConfigureAwait(false)
      };

      if (result.Invitation.Client.Prospect != null)
      {
        result.ClientName = result.Invitation.Client.Prospect.Name;
      }
      else
      {
        ClientModel client = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery { AccountId = result.Invitation.AccountId, Id = result.Invitation.Client.Id }).ConfigureAwait(false);
        result.ClientName = client.PersonInfo.Name;
      }

      // ProgramName is filled only when a program run with a program id exists; otherwise it stays
      // null.
      if (result.Invitation.ProgramRun?.ProgramId != null)
      {
        ProgramModel program = await this.programQueryHandler.HandleAsync(new ProgramGetByIdWithCacheQuery { Id = result.Invitation.ProgramRun.ProgramId }).ConfigureAwait(false);
        result.ProgramName = program.Name;
      }

      return result;
    }

    /// <summary>
    /// Finds the single pending or completed invitation for a client, first by client id and then,
    /// if none match, by the client's email as a prospect address. Zero matches and several matches
    /// both raise ObjectNotFoundException; for example, two pending invitations found by client id
    /// give the "More than one match" message.
    /// </summary>
    public async Task<InvitationModel> HandleAsync(InvitationGetByClientIdQuery query, CancellationToken cancellationToken = default)
    {
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

      // Paged = false makes the all-query collect every page, so the count check below sees the
      // full set of matches.
      var invitationGetAllQuery = new InvitationGetAllQuery
      {
        AccountId = query.AccountId,
        ClientId = query.ClientId,
        Statuses = new List<InvitationStatusEnum>
        {
          InvitationStatusEnum.Pending,
          InvitationStatusEnum.Completed,
        },
        Paged = false
      };

      var result = await this.HandleAsync(invitationGetAllQuery).ConfigureAwait(false);
      var invitations = result.Items;

      if (invitations == null || !invitations.Any())
      {
        ClientModel client;

        // A missing client is not an error here: it only means there is no email to search by, and
        // the final not-found check reports the failure.
        try
        {
          client = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery { AccountId = query.AccountId, Id = query.ClientId }).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
          client = null;
        }
        
        // Only a non-empty email triggers the second search, which matches invitations by prospect
        // email rather than by client id.
        if (!string.IsNullOrEmpty(client?.ContactInfo?.Email))
        {
          invitationGetAllQuery = new InvitationGetAllQuery
          {
            AccountId = query.AccountId,
            ProspectiveClientEmail = client?.ContactInfo?.Email,
            Statuses = new List<InvitationStatusEnum>
            {
              InvitationStatusEnum.Pending,
              InvitationStatusEnum.Completed,
            },
            Paged = false
          };

          result = await this.HandleAsync(invitationGetAllQuery).ConfigureAwait(false);
          invitations = result.Items;
        }
      }

      if (invitations == null || !invitations.Any())
      {
        throw new ObjectNotFoundException($"Invitation with account id {query.AccountId} and client id {query.ClientId} not found");
      }

      if (invitations.Count() != 1)
      {
        throw new ObjectNotFoundException($"Invitation with account id {query.AccountId} and client id {query.ClientId} not found. More than one match.");
      }

      return invitations.Single();
    }

    /// <summary>
    /// Paged queries go straight to the reader and keep its continuation token; unpaged queries
    /// gather all pages and return them with a null token.
    /// </summary>
    public async Task<PagedResult<InvitationModel>> HandleAsync(InvitationGetAllQuery query, CancellationToken cancellationToken = default)
    {
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

      if (query.Paged)
      {
        return await this.invitationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
      }
      else
      {
        IEnumerable<InvitationModel> items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);
        return new PagedResult<InvitationModel>
        {
          ContinuationToken = null,
          Items = items
        };
      }
    }

    /// <summary>
    /// Loads a page, or all pages, of invitations and adds client and program names to each one,
    /// using one batched client query and one program query instead of a lookup per item.
    /// </summary>
    public async Task<PagedResult<InvitationWithDetailsModel>> HandleAsync(InvitationGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
      // The ?. operator means a null wrapper also ends in ArgumentNullException, not a
      // NullReferenceException.
      if (query?.Query == null)
      {
        throw new ArgumentNullException(nameof(query.Query));
      }

      RequiredStringValidator.Validate(query.Query.AccountId, nameof(query.Query.AccountId));

      var result = new PagedResult<InvitationWithDetailsModel>();

      // Get invitations
      PagedResult<InvitationModel> baseResult = await this.HandleAsync(query.Query).ConfigureAwait(false);

      // The token is copied even when no items come back, so callers can keep paging.
      result.ContinuationToken = baseResult.ContinuationToken;

      if (baseResult.Items == null || !baseResult.Items.Any())
      {
        result.Items = new List<InvitationWithDetailsModel>();
        return result;
      }

      // Client query
      var clientIdList = baseResult.Items
        .Where(i => i.Client?.Id != null)
        .Select(i => i.Client.Id)
        .Distinct()
        .ToList();

      Dictionary<string, ClientModel> clientDictionary;

      if (clientIdList.Any())
      {
        var clientQuery = new ClientGetAllQuery()
        {
          AccountId = query.Query.AccountId,
          Ids = clientIdList,
          Paged = false
        };

        var clientResult = await this.clientQueryHandler.HandleAsync(clientQuery).ConfigureAwait(false);

        if (clientResult.Items == null || !clientResult.Items.Any())
        {
          clientDictionary = new Dictionary<string, ClientModel>();
        }
        else
        {
          // ToDictionary throws if the client query returns the same id twice.
          clientDictionary = clientResult.Items.ToDictionary(c => c.Id);
        }
      }
      else
      {
        clientDictionary = new Dictionary<string, ClientModel>();
      }

      // Program query
      var programIdList = baseResult.Items
        .Where(i => i.ProgramRun?.ProgramId != null)
        .Select(i => i.ProgramRun.ProgramId)
        .Distinct()
        .ToList();


      Dictionary<string, ProgramModel> programDictionary;

      if (programIdList.Any())
      {
        var programQuery = new ProgramGetAllWithCacheQuery()
        {
          Ids = programIdList
        };

        var programResult = await this.programQueryHandler.HandleAsync(programQuery).ConfigureAwait(false);

        // A null or empty program result yields an empty map, so the later lookups simply find
        // nothing.
        if (programResult == null || !programResult.Any())
        {
          programDictionary = new Dictionary<string, ProgramModel>();
        }
        else
        {
          programDictionary = programResult.ToDictionary(p => p.Id);
        }
      }
      else
      {
        programDictionary = new Dictionary<string, ProgramModel>();
      }

      // Listing all invitations with extra information
      var listItems = new List<InvitationWithDetailsModel>();

      foreach (InvitationModel invitation in baseResult.Items)
      {
        var item = new InvitationWithDetailsModel();
        item.Invitation = invitation;

        // Client name
        if (invitation.Client.Prospect != null)
        {
          item.ClientName = invitation.Client.Prospect.Name;
        }
        else
        {
          // A non-prospect invitation must find its client in the batch result; one missing client
          // fails the whole page rather than leaving a blank name.
          if (!clientDictionary.ContainsKey(invitation.Client.Id))
          {
            throw new ObjectNotFoundException($"Client {query.Query.AccountId}.{invitation.Client.Id} not found");
          }

          var client = clientDictionary[invitation.Client.Id];
          item.ClientName = client.PersonInfo.Name;
        }

        // Program name
        if (invitation.ProgramRun?.ProgramId != null && programDictionary.ContainsKey(invitation.ProgramRun.ProgramId))
        {
          ProgramModel program = programDictionary[invitation.ProgramRun?.ProgramId];
          item.ProgramName = program.Name;
        }

        listItems.Add(item);
      }

      result.Items = listItems;

      return result;
    }

    /// <summary>
    /// Resolves the client an invitation points to. A client id in the processing info wins over
    /// Client.Id, and with neither id present the client is looked up by the prospect's email.
    /// </summary>
    public async Task<ClientModel> HandleAsync(InvitationGetClientQuery query, CancellationToken cancellationToken = default)
    {
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      RequiredStringValidator.Validate(query.Id, nameof(query.Id));

      var invitation = await this.HandleAsync(new InvitationGetByIdQuery { AccountId = query.AccountId, Id = query.Id }).ConfigureAwait(false);

      // For example, ProcessInfo.ClientId "c2" with Client.Id "c1" loads c2, while a null
      // ProcessInfo with Client.Id "c1" loads c1.
      var clientId = invitation.ProcessInfo?.ClientId ?? invitation.Client?.Id;

      if (clientId != null)
      {
        return await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery { AccountId = invitation.AccountId, Id = clientId }).ConfigureAwait(false);
      }
      else
      {
        return await this.clientQueryHandler.HandleAsync(new ClientGetByEmailQuery { AccountId = invitation.AccountId, Email = invitation.Client.Prospect.Email }).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Wraps the synchronous Handle overload in an already completed task.
    /// </summary>
    public Task<InvitationUrlModel> HandleAsync(InvitationGetUrlQuery query, CancellationToken cancellationToken = default)
    {
      return Task.FromResult(this.Handle(query));
    }

    /// <summary>
    /// Gets the URL of the invitation.
    /// </summary>
    /// <param name="query">InvitationGetUrlQuery.</param>
    /// <returns>InvitationUrlModel.</returns>
    /// <exception cref="ArgumentException"/>
    public InvitationUrlModel Handle(InvitationGetUrlQuery query)
    {
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
      RequiredStringValidator.Validate(query.Id, nameof(query.Id));

      // The token is computed from the account id, the invitation id and the invitation salt, and
      // the URL carries both ids in clear beside it.
      string token = InvitationTokenCalculator.Calculate(query.AccountId, query.Id, this.customerPortalConfiguration.InvitationTokenSalt);
      // For Id "i1" and AccountId "a1" the result is BaseUrl followed by
      // /invitations/i1?aid=a1&token= and the token; the values are appended exactly as given.
      string invitationUrl = this.customerPortalConfiguration.BaseUrl + "/invitations/" + query.Id + "?aid=" + query.AccountId + "&token=" + token;

      var result = new InvitationUrlModel
      {
        Url = invitationUrl
      };

      return result;
    }

    public Task<InvitationScheduleUrlModel> HandleAsync(InvitationGetScheduleUrlQuery query, CancellationToken cancellationToken = default)
    {
      return Task.FromResult(this.Handle(query));
    }

    /// <summary>
    /// Builds an account-wide scheduling link. Unlike the invitation URL it contains no invitation
    /// id, and its token uses only the account id and the client-create salt.
    /// </summary>
    public InvitationScheduleUrlModel Handle(InvitationGetScheduleUrlQuery query)
    {
      RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

      string token = InvitationClientCreateTokenCalculator.Calculate(query.AccountId, this.customerPortalConfiguration.ClientCreateTokenSalt);
      // For AccountId "a1" this gives BaseUrl plus /client-appointment-invite?aid=a1&token=
      // followed by the token.
      string scheduleUrl = this.customerPortalConfiguration.BaseUrl + "/client-appointment-invite?aid=" + query.AccountId + "&token=" + token;

      var result = new InvitationScheduleUrlModel
      {
        Url = scheduleUrl
      };

      return result;
    }
            
    /// <summary>
    /// Drains every page for an unpaged request by reissuing the same query object with paging
    /// switched on. The caller's query is left with Paged true and the last page parameters.
    /// </summary>
    private async Task<IEnumerable<InvitationModel>> GetAllAsync(InvitationGetAllQuery query, CancellationToken cancellationToken)
    {
      string continuationToken = null;
      var list = new List<InvitationModel>();

      do
      {
        // Forcing Paged to true is what sends the nested HandleAsync call to the reader instead of
        // back into this method; each request asks for up to 1000 items starting after the
        // previous continuation token.
        query.Paged = true;
        query.PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
        {
          ContinuationToken = continuationToken,
          MaxItemCount = 1000
        };

        var result = await this.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        if (result.Items != null && result.Items.Any())
        {
          list.AddRange(result.Items);
        }

        // A null token from the reader marks the last page and ends the loop; an empty page that
        // still carries a token makes the loop continue.
        continuationToken = result.ContinuationToken;
      }
      while (continuationToken != null);


      return list;
    }
  }
}
