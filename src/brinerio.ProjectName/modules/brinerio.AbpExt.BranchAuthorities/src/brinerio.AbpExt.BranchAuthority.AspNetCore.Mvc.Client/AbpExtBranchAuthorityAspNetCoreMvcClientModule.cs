/*
 * Configures an ABP module that lets an MVC client read branch authority data from a remote
 * server, and provides the store that serves those reads. The module registers HTTP client
 * proxies, embedded files and remote localization. MvcRemoteBranchAuthorityStore looks up single
 * configurations in three tiers: the current request's HttpContext.Items, then the distributed
 * cache, then the remote service followed by a second cache read. List, role and permission
 * queries go straight through the proxy with no caching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Pages.AbpExt.BranchAuthority.ClientProxies;
using Volo.Abp;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.AspNetCore.Mvc.Client;
using Volo.Abp.Authorization;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Http.Client;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;
using Volo.Abp.Threading;
using Volo.Abp.VirtualFileSystem;
using AbpExt.BranchAuthority.Abstractions;

namespace AbpExt.BranchAuthority.AspNetCore.Mvc.Client;

[DependsOn(
    typeof(AbpHttpClientModule),
    typeof(AbpExtBranchAuthorityAbstractionsModule),
    typeof(AbpAspNetCoreMvcClientModule),
    typeof(AbpAspNetCoreMvcClientCommonModule),
    typeof(AbpAspNetCoreMvcContractsModule),
    typeof(AbpCachingModule),
    typeof(AbpLocalizationModule),
    typeof(AbpAuthorizationModule),
    typeof(AbpVirtualFileSystemModule)
    )]
public class AbpExtBranchAuthorityAspNetCoreMvcClientModule : AbpModule
{
    /// <summary>
    /// ABP looks up remote service endpoint settings by this name, so the generated proxies need a
    /// matching entry in the RemoteServices configuration.
    /// </summary>
    public const string RemoteServiceName = "AbpExtBranchAuthorityMvcClient";

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Generates proxies for the application service interfaces found in the abstractions
        // assembly; ApplicationServiceTypes.All includes both regular and integration services.
        context.Services.AddStaticHttpClientProxies(
            typeof(AbpExtBranchAuthorityAbstractionsModule).Assembly,
            RemoteServiceName,
            ApplicationServiceTypes.All
        );

        Configure<AbpVirtualFileSystemOptions>(options =>
        {
            options.FileSets.AddEmbedded<AbpExtBranchAuthorityAspNetCoreMvcClientModule>();
        });

        Configure<AbpLocalizationOptions>(options =>
        {
            // A global contributor, so localized texts not found locally can be resolved from the
            // remote server.
            options.GlobalContributors.Add<RemoteLocalizationContributor>();
        });

        // The proxy class turns off conventional registration, so it is added here as transient,
        // and the store can inject the concrete type.
        context.Services.AddTransient<AbpExtBranchAuthorityClientProxy>();
    }
}

/// <summary>
/// Keys each single-item lookup the same way for the request items and the distributed cache, so a
/// value found once is reused for the rest of the request.
/// </summary>
public class MvcRemoteBranchAuthorityStore : IBranchAuthorityStore, ITransientDependency
{
    private AbpExtBranchAuthorityClientProxy BranchAuthorityAppService { get; }
    protected IHttpContextAccessor? HttpContextAccessor { get; }
    protected IDistributedCache<BranchAuthorityConfigurationCacheItem> Cache { get; }
    protected AbpAspNetCoreMvcClientCacheOptions Options { get; }
    protected AbpExtBranchAuthorityOptions BranchAuthorityOptions { get; }
    protected ICancellationTokenProvider CancellationTokenProvider { get; }

    /// <summary>
    /// Starts as a no-op logger; the public setter allows a real logger to be assigned after
    /// construction.
    /// </summary>
    public ILogger<MvcRemoteBranchAuthorityStore> Logger { get; set; }

    public MvcRemoteBranchAuthorityStore(
        AbpExtBranchAuthorityClientProxy branchAuthorityAppService,
        IHttpContextAccessor httpContextAccessor,
        IDistributedCache<BranchAuthorityConfigurationCacheItem> cache,
        IOptions<AbpAspNetCoreMvcClientCacheOptions> options,
        IOptions<AbpExtBranchAuthorityOptions> branchAuthorityOptions,
        ICancellationTokenProvider cancellationTokenProvider)
    {
        BranchAuthorityAppService = branchAuthorityAppService;
        HttpContextAccessor = httpContextAccessor;
        Cache = cache;
        Options = options.Value;
        BranchAuthorityOptions = branchAuthorityOptions.Value;
        CancellationTokenProvider = cancellationTokenProvider;

        Logger = NullLogger<MvcRemoteBranchAuthorityStore>.Instance;
    }

    /// <summary>
    /// Example: on a cold lookup, Items and the distributed cache both miss, the remote call runs,
    /// and the cache is read again under the same key. The remote call's return value is discarded,
    /// so a configuration is returned only if that call leaves an entry in the shared cache.
    /// </summary>
    public async Task<BranchAuthorityConfiguration?> FindAsync(string normalizedName)
    {
        var cacheKey = BranchAuthorityConfigurationCacheItem.CalculateCacheKey(normalizedName);
        var httpContext = HttpContextAccessor?.HttpContext;

        if (httpContext != null)
        {
            // The type test fails for a null entry, so a lookup that found nothing is not
            // remembered and repeats every tier on the next call in the same request.
            if (httpContext.Items[cacheKey] is BranchAuthorityConfigurationCacheItem cacheItem)
            {
                return cacheItem?.Value;
            }
        }

        var configurationCacheItem = await Cache.GetAsync(cacheKey);

        if (configurationCacheItem?.Value == null)
        {
            await BranchAuthorityAppService.FindAuthorityBranchByNameAsync(normalizedName);
            configurationCacheItem = await Cache.GetAsync(cacheKey);
        }

        if (httpContext != null)
        {
            // Stores whatever the last cache read produced; an item whose Value is null is then
            // served as null for the rest of the request without contacting the server.
            httpContext.Items[cacheKey] = configurationCacheItem;
        }

        return configurationCacheItem?.Value;
    }

    /// <summary>
    /// Same tiers as the name lookup, but keyed by id and fetched with the by-id remote call.
    /// </summary>
    public async Task<BranchAuthorityConfiguration?> FindAsync(Guid id)
    {
        var cacheKey = BranchAuthorityConfigurationCacheItem.CalculateCacheKey(id);
        var httpContext = HttpContextAccessor?.HttpContext;

        if (httpContext != null)
        {
            if (httpContext.Items[cacheKey] is BranchAuthorityConfigurationCacheItem cacheItem)
            {
                return cacheItem?.Value;
            }
        }

        var configurationCacheItem = await Cache.GetAsync(cacheKey);

        if (configurationCacheItem?.Value == null)
        {
            await BranchAuthorityAppService.FindAuthorityBranchByIdAsync(id);
            configurationCacheItem = await Cache.GetAsync(cacheKey);
        }

        if (httpContext != null)
        {
            httpContext.Items[cacheKey] = configurationCacheItem;
        }

        return configurationCacheItem?.Value;
    }

    /// <summary>
    /// Forwarded straight to the server on every call; none of the list, role or permission queries
    /// touch Items or the distributed cache.
    /// </summary>
    public Task<IReadOnlyList<BranchAuthorityConfiguration>> GetListAsync(bool includeDetails = false)
    {
        return BranchAuthorityAppService.GetListAsync(includeDetails);
    }

    public Task<Dictionary<Guid, string>> GetUserAuthorityBranchConfigurationsAsync(Guid userId)
    {
        return BranchAuthorityAppService.GetUserAuthorityBranchConfigurationsAsync(userId);
    }

    /// <summary>
    /// Synchronous twin of FindAsync: each cache read and the remote call are blocked on separately
    /// through AsyncHelper.RunSync.
    /// </summary>
    public BranchAuthorityConfiguration? Find(string normalizedName)
    {
        var cacheKey = BranchAuthorityConfigurationCacheItem.CalculateCacheKey(normalizedName);
        var httpContext = HttpContextAccessor?.HttpContext;

        if (httpContext != null)
        {
            if (httpContext.Items[cacheKey] is BranchAuthorityConfigurationCacheItem cacheItem)
            {
                return cacheItem?.Value;
            }
        }

        var configurationCacheItem = AsyncHelper.RunSync(async () =>
            await Cache.GetAsync(cacheKey)
        );

        if (configurationCacheItem?.Value == null)
        {
            AsyncHelper.RunSync(async () => await BranchAuthorityAppService.FindAuthorityBranchByNameAsync(normalizedName));
            configurationCacheItem = AsyncHelper.RunSync(async () => await Cache.GetAsync(cacheKey));
        }

        if (httpContext != null)
        {
            httpContext.Items[cacheKey] = configurationCacheItem;
        }

        return configurationCacheItem?.Value;
    }

    public BranchAuthorityConfiguration? Find(Guid id)
    {
        var cacheKey = BranchAuthorityConfigurationCacheItem.CalculateCacheKey(id);
        var httpContext = HttpContextAccessor?.HttpContext;

        if (httpContext != null)
        {
            if (httpContext.Items[cacheKey] is BranchAuthorityConfigurationCacheItem cacheItem)
            {
                return cacheItem?.Value;
            }
        }

        var configurationCacheItem = AsyncHelper.RunSync(async () => 
            await Cache.GetAsync(cacheKey)
        );

        if (configurationCacheItem?.Value == null)
        {
            AsyncHelper.RunSync(async () =>
                await BranchAuthorityAppService.FindAuthorityBranchByIdAsync(id)
            );
            configurationCacheItem = AsyncHelper.RunSync(async () => await Cache.GetAsync(cacheKey));
        }

        if (httpContext != null)
        {
            httpContext.Items[cacheKey] = configurationCacheItem;
        }

        return configurationCacheItem?.Value;
    }

    public Task<string[]> GetUserBranchRolesAsync(Guid userId, Guid branchId)
    {
        return BranchAuthorityAppService.GetUserBranchRolesAsync(userId, branchId);
    }

    public Task<List<AuthorityBranchPermissionUserDto>> GetPermissionUsersAsync(Guid branchId, string permissionName, string filter, int maxResultCount)
    {
        return BranchAuthorityAppService.GetPermissionUsersAsync(branchId, permissionName, filter, maxResultCount);
    }

    public Task<List<Guid>> FilterPermissionUsersAsync(Guid branchId, string permissionName, Guid[] userIds)
    {
        return BranchAuthorityAppService.FilterPermissionUsersAsync(branchId, permissionName, userIds);
    }
}
