// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): users of the LitmosStore; user names are unique, ignoring case.
using Bratalor.Litmos.Domain.User.Commands;
using Bratalor.Litmos.Domain.User.Commands.Requests;
using Bratalor.Litmos.Domain.User.Models;
using Bratalor.Litmos.Domain.User.Queries;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Litmos.Domain.User;

public class InMemoryUserWebClient : IUserWebClient
{
    private readonly LitmosStore store;

    public InMemoryUserWebClient(LitmosStore store)
    {
        this.store = store;
    }

    public Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(Copy(Find(u => u.Id == query.Id, query.Id)));
    }

    public Task<UserModel> HandleAsync(UserGetByUserNameQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(Copy(Find(u => SameName(u.UserName, query.UserName), query.UserName)));
    }

    public Task<UserModel> HandleAsync(UserCommand<UserCreateRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request;
        lock (store.Lock)
        {
            if (store.Users.Values.Any(u => SameName(u.UserName, request.UserName)))
                throw new ObjectAlreadyExistsException($"Litmos user {request.UserName} already exists");

            var user = new UserModel
            {
                Id = store.NewId(),
                UserName = request.UserName,
                FirstName = request.FirstName,
                LastName = request.LastName,
                FullName = $"{request.FirstName} {request.LastName}".Trim(),
                Email = request.Email,
                AccessLevel = "Learner",
                Active = request.Active,
                DisableMessages = request.DisableMessages,
                IsCustomUsername = request.IsCustomUsername,
                SkipFirstLogin = request.SkipFirstLogin,
                LoginKey = Guid.NewGuid().ToString("N"),
            };
            store.Users[user.Id] = user;
            return Task.FromResult(Copy(user));
        }
    }

    public Task HandleAsync(UserCommand<UserUpdateRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request;
        lock (store.Lock)
        {
            var user = Find(u => u.Id == command.Identifier?.Id, command.Identifier?.Id);
            if (store.Users.Values.Any(u => u != user && SameName(u.UserName, request.UserName)))
                throw new ObjectAlreadyExistsException($"Litmos user {request.UserName} already exists");

            JsonConvert.PopulateObject(JsonConvert.SerializeObject(request), user);
            user.Id = command.Identifier.Id;
            return Task.CompletedTask;
        }
    }

    private UserModel Find(Func<UserModel, bool> match, string key) =>
        store.Users.Values.FirstOrDefault(match) ?? throw new ObjectNotFoundException($"Litmos user {key} not found");

    private static bool SameName(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    private static UserModel Copy(UserModel user) => JsonConvert.DeserializeObject<UserModel>(JsonConvert.SerializeObject(user));
}
