// Stand-in for ABP's Volo.Abp.Caching.
using System.Text.Json;
using Microsoft.Extensions.Caching.Distributed;
using Volo.Abp.Modularity;

namespace Volo.Abp.Caching;

public class AbpCachingModule : AbpModule;

public interface IDistributedCache<TCacheItem>
    where TCacheItem : class
{
    Task<TCacheItem?> GetAsync(string key);

    Task SetAsync(string key, TCacheItem value);
}

/// <summary>
/// Keys reach IDistributedCache unchanged; ABP's typed cache prefixes them with the cache name.
/// </summary>
public class DistributedCache<TCacheItem>(IDistributedCache cache) : IDistributedCache<TCacheItem>
    where TCacheItem : class
{
    public async Task<TCacheItem?> GetAsync(string key)
    {
        var bytes = await cache.GetAsync(key);
        return bytes == null ? null : JsonSerializer.Deserialize<TCacheItem>(bytes);
    }

    public Task SetAsync(string key, TCacheItem value)
    {
        return cache.SetAsync(key, JsonSerializer.SerializeToUtf8Bytes(value));
    }
}
