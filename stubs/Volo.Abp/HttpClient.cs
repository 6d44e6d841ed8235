// Stand-in for ABP's Volo.Abp.Http.Client.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Services;
using Volo.Abp.Modularity;

namespace Volo.Abp.Http.Client;

public class AbpHttpClientModule : AbpModule;

public class AbpHttpClientOptions
{
    public Dictionary<Type, string> HttpClientProxies { get; } = new();
}

public static class AbpHttpClientExtensions
{
    /// <summary>
    /// Only maps interfaces to the remote name and ignores applicationServiceTypes, which ABP uses
    /// to choose which services get proxies.
    /// </summary>
    public static IServiceCollection AddStaticHttpClientProxies(this IServiceCollection services, Assembly assembly,
        string remoteServiceName, ApplicationServiceTypes applicationServiceTypes)
    {
        return services.Configure<AbpHttpClientOptions>(options =>
        {
            foreach (var type in assembly.GetTypes().Where(t => t.IsInterface && t.IsAssignableTo(typeof(IApplicationService))))
            {
                options.HttpClientProxies[type] = remoteServiceName;
            }
        });
    }
}
