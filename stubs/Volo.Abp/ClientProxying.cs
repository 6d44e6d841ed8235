// Stand-in for ABP's Volo.Abp.Http.Client.ClientProxying.
using System.Net.Http.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Volo.Abp.Http.Client.ClientProxying;

public class ClientProxyRequestTypeValue : List<KeyValuePair<Type, object?>>
{
    public void Add(Type type, object? value)
    {
        Add(new(type, value));
    }
}

public abstract class ClientProxyBase
{
    public IServiceProvider ServiceProvider { get; set; } = null!;
}

public abstract class ClientProxyBase<TService> : ClientProxyBase
{
    /// <summary>
    /// Posts the argument values as a JSON array to /api/{service}/{method}; ABP instead builds
    /// each call from the remote API description.
    /// </summary>
    protected async Task<T> RequestAsync<T>(string methodName, ClientProxyRequestTypeValue arguments)
    {
        var service = ServiceProvider.GetRequiredService<IOptions<AbpHttpClientOptions>>().Value.HttpClientProxies[typeof(TService)];
        var configuration = ServiceProvider.GetRequiredService<IConfiguration>();
        var baseUrl = configuration[$"RemoteServices:{service}:BaseUrl"] ?? configuration["RemoteServices:Default:BaseUrl"];
        var response = await ServiceProvider.GetRequiredService<HttpClient>()
            .PostAsJsonAsync($"{baseUrl}/api/{service}/{methodName}", arguments.Select(a => a.Value));
        return (await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<T>())!;
    }
}
