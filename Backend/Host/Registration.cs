using System.Reflection;

namespace Backend.Host;

/// <summary>
/// Registration by convention: every interface that the parts, the stubs and Backend declare is bound to the one
/// class that implements it, and concrete classes that constructors take are registered as themselves.
/// </summary>
public static class Registration
{
    private static readonly string[] OwnPrefixes = { "Bratalor.", "ZettaVision.", "Backend", "Stubs." };

    public static IReadOnlyList<Assembly> OwnAssemblies()
    {
        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
        {
            var name = Path.GetFileNameWithoutExtension(file);
            if (name.StartsWith("Microsoft.") || name.StartsWith("System.") || AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == name))
                continue;
            try
            {
                Assembly.Load(new AssemblyName(name));
            }
            catch (BadImageFormatException)
            {
            }
        }

        // The web clients (004) call Central over HTTP: they are its callers, not its handlers.
        return AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic && a.GetName().Name != "Bratalor.Central.WebClient.Infrastructure" && Types(a).Any(IsOwn))
            .ToList();
    }

    public static IEnumerable<Type> Types(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            return e.Types.Where(t => t != null);
        }
    }

    public static bool IsOwn(Type type)
    {
        var name = (type.IsGenericType ? type.GetGenericTypeDefinition() : type).Namespace ?? string.Empty;
        return OwnPrefixes.Any(name.StartsWith);
    }

    public static void AddByConvention(this IServiceCollection services, IEnumerable<Assembly> assemblies)
    {
        // The request a handler is called for (the sign-in token that comes with it: Dispatcher).
        services.AddHttpContextAccessor();
        var classes = assemblies.SelectMany(Types)
            .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && !t.IsNested && IsOwn(t)
                && !typeof(Exception).IsAssignableFrom(t) && !typeof(Attribute).IsAssignableFrom(t))
            .ToList();
        var groups = classes
            .SelectMany(c => c.GetInterfaces().Where(IsOwn).Select(i => (Interface: i, Class: c)))
            .GroupBy(p => p.Interface)
            .ToList();
        var implementations = groups.Where(g => g.Count() == 1).Select(g => g.Single()).ToList();

        var registered = new HashSet<Type>(services.Select(s => s.ServiceType));
        // An interface that several services implement (CloudCore's ILastOrchestrationQueryHandler: Lucid's and
        // Central's) goes to a class that takes it as the implementation of that class's own service.
        static string ServiceOf(Type type) => type.Namespace?.Split('.').ElementAtOrDefault(1);
        var shared = groups.Where(g => g.Count() > 1 && !registered.Contains(g.Key)).ToDictionary(g => g.Key, g => g.Select(p => p.Class).ToList());
        var pending = new Queue<Type>();
        foreach (var (service, implementation) in implementations)
        {
            if (registered.Add(service))
                services.AddSingleton(service, sp => LazyProxy.Create(service, () => sp.GetRequiredService(implementation)));
            pending.Enqueue(implementation);
        }

        // Concrete classes that constructors take, as themselves, one instance each.
        void Walk(Type type)
        {
            foreach (var parameter in type.GetConstructors().SelectMany(c => c.GetParameters()))
            {
                var needed = parameter.ParameterType;
                if (needed.IsClass && !needed.IsAbstract && IsOwn(needed) && !registered.Contains(needed))
                    pending.Enqueue(needed);
            }
        }

        // A class with work to do at start (the host's queue and runner, a data loader) is started with the host.
        foreach (var hosted in classes.Where(typeof(IHostedService).IsAssignableFrom))
        {
            pending.Enqueue(hosted);
            services.AddSingleton(sp => (IHostedService)sp.GetRequiredService(hosted));
        }

        foreach (var given in services.Where(s => s.ImplementationType != null && IsOwn(s.ImplementationType)).ToList())
            Walk(given.ImplementationType);
        while (pending.Count > 0)
        {
            var type = pending.Dequeue();
            if (!registered.Add(type))
                continue;
            // A string that a constructor takes is a setting: "{Service}:{Class}:{parameter}" (Central:LibraryRequestCommandHandler:recieverEmail).
            var settings = type.GetConstructors().SelectMany(c => c.GetParameters()).Where(p => p.ParameterType == typeof(string))
                .Select(p => $"{type.Namespace?.Split('.').ElementAtOrDefault(1)}:{type.Name}:{p.Name}").Distinct().ToList();
            var own = type.GetConstructors().SelectMany(c => c.GetParameters())
                .Select(p => shared.GetValueOrDefault(p.ParameterType)?.Where(c => ServiceOf(c) == ServiceOf(type)).ToList()).Where(l => l?.Count == 1).Select(l => l[0]).Distinct().ToList();
            own.ForEach(pending.Enqueue);
            if (settings.Count > 0 || own.Count > 0)
                services.AddSingleton(type, sp => ActivatorUtilities.CreateInstance(sp, type,
                    settings.Select(key => (object)(sp.GetRequiredService<IConfiguration>()[key] ?? throw new InvalidOperationException($"Setting {key} is missing.")))
                        .Concat(own.Select(sp.GetRequiredService)).ToArray()));
            else
                services.AddSingleton(type);
            Walk(type);
        }
    }
}

/// <summary>
/// Hands out an interface whose implementation is built on its first call, so that handlers that take each other
/// (UserCommandHandler and CustomerCommandHandler, ...) can both be built, as the framework's container allowed.
/// </summary>
public class LazyProxy : DispatchProxy
{
    private Lazy<object> target;

    public static object Create(Type service, Func<object> factory)
    {
        if (!service.IsPublic && !service.IsNestedPublic)
            return factory();
        var proxy = (LazyProxy)typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create), 2, Type.EmptyTypes)
            .MakeGenericMethod(service, typeof(LazyProxy)).Invoke(null, null);
        proxy.target = new Lazy<object>(factory);
        return proxy;
    }

    protected override object Invoke(MethodInfo targetMethod, object[] args)
    {
        try
        {
            return targetMethod.Invoke(target.Value, args);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }
}
