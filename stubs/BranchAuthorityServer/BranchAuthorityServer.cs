// Stand-in for the module's remote API host.
using System.Text.Json;
using AbpExt.BranchAuthority.Abstractions;
using Microsoft.AspNetCore.Builder;
using Volo.Abp.Caching;

namespace BranchAuthorityServer;

public record BranchMember(Guid UserId, string UserName, Guid BranchId, string Role, string[] Permissions);

public class BranchAuthorityAppService(IReadOnlyList<BranchAuthorityConfiguration> branches, List<BranchMember> members,
    IDistributedCache<BranchAuthorityConfigurationCacheItem> cache) : IAbpExtBranchAuthorityAppService
{
    public Task<FindAuthorityBranchResultDto> FindAuthorityBranchByNameAsync(string name)
    {
        return CacheAsync(BranchAuthorityConfigurationCacheItem.CalculateCacheKey(name), branches.FirstOrDefault(b => b.NormalizedName == name));
    }

    public Task<FindAuthorityBranchResultDto> FindAuthorityBranchByIdAsync(Guid id)
    {
        return CacheAsync(BranchAuthorityConfigurationCacheItem.CalculateCacheKey(id), branches.FirstOrDefault(b => b.Id == id));
    }

    public Task<FindAuthorityBranchResultDto> FindDefaultUserBranchAsync(Guid userId)
    {
        return FindAuthorityBranchByIdAsync(members.FirstOrDefault(m => m.UserId == userId)?.BranchId ?? Guid.Empty);
    }

    public Task<string[]> GetUserBranchRolesAsync(Guid userId, Guid branchId)
    {
        return Task.FromResult(members.Where(m => m.UserId == userId && m.BranchId == branchId).Select(m => m.Role).ToArray());
    }

    public Task<Dictionary<Guid, string>> GetUserAuthorityBranchConfigurationsAsync(Guid userId)
    {
        return Task.FromResult(branches.Where(b => members.Any(m => m.UserId == userId && m.BranchId == b.Id)).ToDictionary(b => b.Id, b => b.Name));
    }

    public Task<IReadOnlyList<BranchAuthorityConfiguration>> GetListAsync(bool includeDetails)
    {
        return Task.FromResult(branches);
    }

    public Task<List<AuthorityBranchPermissionUserDto>> GetPermissionUsersAsync(Guid branchId, string permissionName, string filter, int maxResultCount)
    {
        return Task.FromResult(members.Where(m => m.BranchId == branchId && m.Permissions.Contains(permissionName) && m.UserName.Contains(filter))
            .Take(maxResultCount).Select(m => new AuthorityBranchPermissionUserDto { Id = m.UserId, UserName = m.UserName }).ToList());
    }

    public async Task<List<Guid>> FilterPermissionUsersAsync(Guid branchId, string permissionName, Guid[] userIds)
    {
        var users = await GetPermissionUsersAsync(branchId, permissionName, "", int.MaxValue);
        return userIds.Where(id => users.Any(u => u.Id == id)).ToList();
    }

    public async Task StartAsync(string url)
    {
        var app = WebApplication.CreateSlimBuilder().Build();
        app.MapPost("/api/{service}/{method}", async (string method, JsonElement[] arguments) =>
        {
            var methodInfo = typeof(IAbpExtBranchAuthorityAppService).GetMethod(method)!;
            var task = (Task)methodInfo.Invoke(this, methodInfo.GetParameters().Select((p, i) => arguments[i].Deserialize(p.ParameterType)).ToArray())!;
            await task;
            return task.GetType().GetProperty("Result")!.GetValue(task);
        });
        app.Urls.Add(url);
        await app.StartAsync();
    }

    private async Task<FindAuthorityBranchResultDto> CacheAsync(string cacheKey, BranchAuthorityConfiguration? branch)
    {
        await cache.SetAsync(cacheKey, new BranchAuthorityConfigurationCacheItem { Value = branch });
        return new FindAuthorityBranchResultDto { Success = branch != null, BranchId = branch?.Id, Name = branch?.Name };
    }
}
