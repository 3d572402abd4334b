/*
 * Answers clinic-employee queries by calling remote web clients and mapping each
 * ClinicEmployeeResponse into ProClinicEmployeeModel through one shared mapper. Get-by-id and
 * get-all queries go to the clinic-employee client, and the by-user query goes to the owner
 * client. The with-details variants add user records from the user query handler. Unpaged get-all
 * requests loop over paged calls into the same handler until the continuation token runs out. User
 * lookups for lists are split by id and also paged to the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Pro.WebClient.Domain.Owner;
using Bratalor.Pro.WebClient.Domain.Owner.Queries;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee;
using Bratalor.Pro.WebClient.Domain.Common;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;

public class ProClinicEmployeeQueryHandler : IProClinicEmployeeQueryHandler
{
    private readonly IClinicEmployeeWebClient proClinicEmployeeWebClient;
    private readonly IUserQueryHandler userQueryHandler;
    private readonly IOwnerWebClient proClinicOwnerWebClient;

    public ProClinicEmployeeQueryHandler(
        IClinicEmployeeWebClient proClinicEmployeeWebClient, 
        IUserQueryHandler userQueryHandler,
        IOwnerWebClient proClinicOwnerWebClient)
    {
        this.proClinicEmployeeWebClient = proClinicEmployeeWebClient;
        this.userQueryHandler = userQueryHandler;
        this.proClinicOwnerWebClient = proClinicOwnerWebClient;
    }

    public async Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // The remote lookup needs both the clinic id and the employee id, so each is validated
        // before any call is made.
        RequiredStringValidator.Validate(query.ClinicId, nameof(query.ClinicId));
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        
        var clinicEmployee = await proClinicEmployeeWebClient.HandleAsync(new ClinicEmployeeGetByIdQuery
        {
            ClinicId = query.ClinicId,
            Id = query.Id
        }, cancellationToken).ConfigureAwait(false);

        var model = ResponseToModelMap(clinicEmployee);
        return model;
    }
    
    public async Task<PagedResult<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.ClinicId, nameof(query.ClinicId));

        // A paged query makes exactly one remote call and returns that page with its continuation
        // token. An unpaged query falls through to GetAllAsync, which calls back into this method
        // with Paged set.
        if (query.Paged)
        {
            var response = await proClinicEmployeeWebClient.HandleAsync(new ClinicEmployeeGetAllQuery
            {
                PageParameters = query.PageParameters,
                ClinicId = query.ClinicId
            }, cancellationToken).ConfigureAwait(false);

            var modelItems = new List<ProClinicEmployeeModel>();
            // A null or empty Items from the client yields an empty list rather than null, so
            // callers can always enumerate the result.
            if (response.Items != null && response.Items.Any())
            {
               modelItems.AddRange(
                   response.Items.Select(i => ResponseToModelMap(i)));
            }
            
            return new PagedResult<ProClinicEmployeeModel>
            {
                Items = modelItems,
                ContinuationToken = response.ContinuationToken
            };
        }

        // ContinuationToken is null below because GetAllAsync has already followed every page.
        var model = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
        return new PagedResult<ProClinicEmployeeModel>
        {
            Items = model,
            ContinuationToken = null
        };
    }

    public async Task<PagedResult<ProClinicEmployeeWithDetailsModel>> HandleAsync(
        ProClinicEmployeeGetAllWithDetailsQuery query, 
        CancellationToken cancellationToken = default)
    {
        // A missing inner query is replaced with a default one. The page or full list then comes
        // from the get-all handler above, so paging behaves the same as there.
        var baseResult = await HandleAsync(query.Query ?? new ProClinicEmployeeGetAllQuery(), cancellationToken).ConfigureAwait(false);
        
        // With nothing to enrich, return an empty list but keep the base token so a caller paging
        // through can continue.
        if (baseResult.Items == null || !baseResult.Items.Any())
        {
            return new PagedResult<ProClinicEmployeeWithDetailsModel>
            {
                Items = new List<ProClinicEmployeeWithDetailsModel>(),
                ContinuationToken = baseResult.ContinuationToken
            };
        }

        var result = baseResult.Items
            .Select(i => new ProClinicEmployeeWithDetailsModel
            {
                ProClinicEmployee = i
            })
            .ToList();

        // Only employees with a non-empty UserId are looked up; the rest keep User null.
        var userIds = result
            .Where(i => !string.IsNullOrEmpty(i.ProClinicEmployee.UserId))
            .Select(i => i.ProClinicEmployee.UserId)
            .ToList();
        
        var users = await GetAllUsersAsync(userIds, cancellationToken).ConfigureAwait(false);
        
        if (users != null && users.Any())
        {
            // Indexing users by Id makes the join one lookup per employee instead of a scan of the
            // user list.
            var userLookup = users.ToDictionary(u => u.Id);


            foreach (var employee in result)
            {
                // Employees whose user was not returned keep User null rather than causing a
                // failure.
                if (employee.ProClinicEmployee.UserId != null && userLookup.ContainsKey(employee.ProClinicEmployee.UserId))
                {
                    var user = userLookup[employee.ProClinicEmployee.UserId];
                    employee.User = user;
                }
            }
        }        

        return new PagedResult<ProClinicEmployeeWithDetailsModel>
        {
            Items = result,
            ContinuationToken = baseResult.ContinuationToken
        };
    }

    private async Task<IEnumerable<UserModel>> GetAllUsersAsync(
        List<string> userIds,
        CancellationToken cancellationToken = default)
    {
        // Empty input returns at once, so no user query is sent with an empty id list.
        if (userIds == null || !userIds.Any())
        {
            return new List<UserModel>();
        }
        
        var result = new List<UserModel>();
        
        // Ids are sent to the user query in the chunks ChunkBy(100) returns rather than all at
        // once.
        var userIdsChunks = userIds.ChunkBy(100);
        
        foreach (var chunk in userIdsChunks)
        {
            string continuationToken = null;
            // Each chunk is paged to its end, up to 1000 users a page. The loop repeats with the
            // returned token and stops only when the token comes back null.
            while (true)
            {
                var response = await userQueryHandler.HandleAsync(new UserGetAllQuery
                {
                    Ids = chunk,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (response.Items != null && response.Items.Any())
                {
                    result.AddRange(response.Items);
                }

                if (response.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = response.ContinuationToken;
            }
        }

        return result;
    }
    
    
    private async Task<IEnumerable<ProClinicEmployeeModel>> GetAllAsync(
        ProClinicEmployeeGetAllQuery query,
        CancellationToken cancellationToken = default)
    {
        // Setting Paged is required, because otherwise HandleAsync below would route back into
        // this method and recurse without end. The passed query is changed in place, so the
        // caller's object keeps Paged true and the last PageParameters.
        query.Paged = true;
        var result = new List<ProClinicEmployeeModel>(); 
        string continuationToken = null;
        
        while (true)
        {
            // Each pass asks for up to 100 employees, starting at the previous page's token; the
            // first pass starts with a null token. For example, 230 employees could arrive as
            // pages of 100, 100 and 30, with the last token null.
            query.PageParameters = new PageParametersModel
            {
                ContinuationToken = continuationToken,
                MaxItemCount = 100
            };

            var response = await HandleAsync(query, cancellationToken).ConfigureAwait(false);

            if (response.Items != null && response.Items.Any())
            {
                result.AddRange(response.Items);
            }

            // A null token marks the last page and ends the loop. A page that is empty but carries
            // a non-null token keeps the loop going.
            if (response.ContinuationToken == null)
            {
                break;
            }

            continuationToken = response.ContinuationToken;
        }

        return result;
    }
    
    /// <summary>
    /// Maps one client response to the domain model: ZapId becomes UserId, and ETag is left unset.
    /// </summary>
    private ProClinicEmployeeModel ResponseToModelMap(ClinicEmployeeResponse response)
    {
        // A missing EntityActivity or missing dates fall back to DateTime.MinValue. Present
        // DateTimeOffset values are converted to UTC, so 10:00 at +02:00 is stored as 08:00.
        var model = new ProClinicEmployeeModel
        {
            Id = response.Id,
            ClinicId = response.ClinicId,
            UserId = response.ZapId,
            AggregateInfo = new AggregateInfoModel
            {
                LastModifiedByUserId = response.EntityActivity?.LastModifiedBy,
                LastModifiedDate = response.EntityActivity?.LastModifiedDate?.UtcDateTime ?? DateTime.MinValue,
                CreatedByUserId = response.EntityActivity?.CreatedBy,
                CreatedDate = response.EntityActivity?.CreatedDate?.UtcDateTime ?? DateTime.MinValue
            },
            ManageClinicLibraryIds = response.ManageClinicLibraryIds,
            Rights = response.Rights
        };
        return model;
    }

    public async Task<ProClinicEmployeeWithDetailsModel> HandleAsync(ProClinicEmployeeGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.ClinicId, nameof(query.ClinicId));
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        
        var clinicEmployee = await proClinicEmployeeWebClient.HandleAsync(new ClinicEmployeeGetByIdQuery
        {
            ClinicId = query.ClinicId,
            Id = query.Id
        }, cancellationToken).ConfigureAwait(false);
        
        // The user is fetched by the employee's ZapId only after the employee call returns, so the
        // two requests run one after the other. Unlike the list variant, this query is sent
        // whatever ZapId holds.
        var user = await userQueryHandler.HandleAsync(new UserGetByIdQuery
        {
            Id = clinicEmployee.ZapId
        }, cancellationToken).ConfigureAwait(false);
        
        var clinicEmployeeDto = ResponseToModelMap(clinicEmployee);

        return new ProClinicEmployeeWithDetailsModel
        {
            ProClinicEmployee = clinicEmployeeDto,
            User = user
        };
    }

    public async Task<IEnumerable<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllByUserIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));
        
        // This lookup goes through the owner client rather than the clinic-employee client, keyed
        // by the user id. Each returned response passes through the same mapper as the other
        // queries.
        var clinicEmployees = await proClinicOwnerWebClient.HandleAsync(new ClinicEmployeeByZapIdQuery
        {
            UserId = query.UserId
        }, cancellationToken).ConfigureAwait(false);

        var res = new List<ProClinicEmployeeModel>();
        foreach(var clinicEmployee in clinicEmployees)
        {
            
            res.Add(ResponseToModelMap(clinicEmployee));
        }

        return res;
    }
}
