// Stand-in for ABP's Volo.Abp.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Http.Client.ClientProxying;
using Volo.Abp.Modularity;
using Volo.Abp.Threading;

namespace Volo.Abp;

public class RemoteServiceAttribute : Attribute
{
    /// <summary>
    /// isEnabled is discarded here; ABP stores it as IsEnabled.
    /// </summary>
    public RemoteServiceAttribute(bool isEnabled)
    {
    }
}

public enum ApplicationServiceTypes
{
    All
}

public static class AbpApplicationExtensions
{
    /// <summary>
    /// Registers every non-abstract ITransientDependency class under all its interfaces and itself,
    /// and ignores Dependency and ExposeServices. ABP's conventional registration honours those
    /// attributes and by default exposes only the class and its default interfaces.
    /// </summary>
    public static IServiceCollection AddApplication<TStartupModule>(this IServiceCollection services)
        where TStartupModule : AbpModule
    {
        services.AddHttpClient().AddHttpContextAccessor().AddDistributedMemoryCache()
            .AddSingleton(typeof(IDistributedCache<>), typeof(DistributedCache<>))
            .AddSingleton<ICancellationTokenProvider, NullCancellationTokenProvider>();

        var moduleTypes = new List<Type>();
        void AddModuleType(Type moduleType)
        {
            if (!moduleTypes.Contains(moduleType))
            {
                foreach (var dependedType in moduleType.GetCustomAttribute<DependsOnAttribute>()?.DependedTypes ?? [])
                {
                    AddModuleType(dependedType);
                }

                moduleTypes.Add(moduleType);
            }
        }

        AddModuleType(typeof(TStartupModule));
        foreach (var moduleType in moduleTypes)
        {
            var module = (AbpModule)Activator.CreateInstance(moduleType)!;
            module.Services = services;
            module.ConfigureServices(new ServiceConfigurationContext(services));
        }

        foreach (var type in moduleTypes.Select(t => t.Assembly).Distinct().SelectMany(a => a.GetTypes()))
        {
            if (!type.IsAbstract && type.IsAssignableTo(typeof(ITransientDependency)) && !type.IsDefined(typeof(DisableConventionalRegistrationAttribute)))
            {
                foreach (var serviceType in type.GetInterfaces().Append(type))
                {
                    services.AddTransient(serviceType, type);
                }
            }
        }

        for (var i = 0; i < services.Count; i++)
        {
            var descriptor = services[i];
            if (descriptor.ImplementationType?.IsAssignableTo(typeof(ClientProxyBase)) == true)
            {
                services[i] = new ServiceDescriptor(descriptor.ServiceType, provider =>
                {
                    var proxy = (ClientProxyBase)ActivatorUtilities.CreateInstance(provider, descriptor.ImplementationType);
                    proxy.ServiceProvider = provider;
                    return proxy;
                }, descriptor.Lifetime);
            }
        }

        return services;
    }
}
