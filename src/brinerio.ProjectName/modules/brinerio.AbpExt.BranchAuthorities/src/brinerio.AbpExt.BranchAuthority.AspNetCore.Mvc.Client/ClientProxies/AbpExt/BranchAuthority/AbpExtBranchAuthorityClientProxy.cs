/*
 * A typed HTTP client for the branch authority application service. Each method sends its own name
 * and its arguments to ClientProxyBase.RequestAsync and returns the deserialized result. The class
 * can stand in wherever the service interface is injected, so callers such as the MVC store reach
 * the server without writing any HTTP code.
 */
using AbpExt.BranchAuthority.Abstractions;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Volo.Abp.Application.Services;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Http.Client.ClientProxying;
using Volo.Abp;

// ReSharper disable once CheckNamespace
namespace Pages.AbpExt.BranchAuthority.ClientProxies;

/// <summary>
/// RemoteService(false) keeps the proxy from being exposed as an API itself. Conventional
/// registration is off, so it must be registered explicitly. The remaining attributes mark it as
/// replacing existing registrations and list the interface and the concrete type it is exposed as.
/// </summary>
[RemoteService(false)]
[DisableConventionalRegistration]
[Dependency(ReplaceServices = true)]
[ExposeServices(typeof(IAbpExtBranchAuthorityAppService), typeof(AbpExtBranchAuthorityClientProxy))]
public class AbpExtBranchAuthorityClientProxy : ClientProxyBase<IAbpExtBranchAuthorityAppService>, IAbpExtBranchAuthorityAppService
{
    public virtual async Task<FindAuthorityBranchResultDto> FindAuthorityBranchByNameAsync(string name)
    {
        // The method name picks the remote action, and each entry pairs an argument with its
        // declared type so the matching action parameters can be found.
        return await RequestAsync<FindAuthorityBranchResultDto>(nameof(FindAuthorityBranchByNameAsync), new ClientProxyRequestTypeValue
        {
            { typeof(string), name }
        });
    }

    public virtual async Task<FindAuthorityBranchResultDto> FindAuthorityBranchByIdAsync(Guid id)
    {
        return await RequestAsync<FindAuthorityBranchResultDto>(nameof(FindAuthorityBranchByIdAsync), new ClientProxyRequestTypeValue
        {
            { typeof(Guid), id }
        });
    }

    public virtual async Task<FindAuthorityBranchResultDto> FindDefaultUserBranchAsync(Guid userId)
    {
        return await RequestAsync<FindAuthorityBranchResultDto>(nameof(FindDefaultUserBranchAsync), new ClientProxyRequestTypeValue
        {
            { typeof(Guid), userId }
        });
    }

    public virtual async Task<string[]> GetUserBranchRolesAsync(Guid userId, Guid branchId)
    {
        // Both entries have the type Guid, so only their order distinguishes userId from branchId;
        // swapping them would send the ids reversed.
        return await RequestAsync<string[]>(nameof(GetUserBranchRolesAsync), new ClientProxyRequestTypeValue
        {
            { typeof(Guid), userId },
            { typeof(Guid), branchId }
        });
    }

    public virtual async Task<Dictionary<Guid, string>> GetUserAuthorityBranchConfigurationsAsync(Guid userId)
    {
        return await RequestAsync<Dictionary<Guid, string>>(nameof(GetUserAuthorityBranchConfigurationsAsync), new ClientProxyRequestTypeValue
        {
            { typeof(Guid), userId }
        });
    }

    public virtual async Task<IReadOnlyList<BranchAuthorityConfiguration>> GetListAsync(bool includeDetails)
    {
        return await RequestAsync<IReadOnlyList<BranchAuthorityConfiguration>>(nameof(GetListAsync), new ClientProxyRequestTypeValue
        {
            { typeof(bool), includeDetails }
        });
    }

    public virtual async Task<List<AuthorityBranchPermissionUserDto>> GetPermissionUsersAsync(Guid branchId, string permissionName, string filter, int maxResultCount)
    {
        return await RequestAsync<List<AuthorityBranchPermissionUserDto>>(nameof(GetPermissionUsersAsync), new ClientProxyRequestTypeValue
        {
            { typeof(Guid), branchId },
            { typeof(string), permissionName },
            { typeof(string), filter },
            { typeof(int), maxResultCount }
        });
    }

    public virtual async Task<List<Guid>> FilterPermissionUsersAsync(Guid branchId, string permissionName, Guid[] userIds)
    {
        // The whole array is passed as one Guid[] entry rather than one entry per id.
        return await RequestAsync<List<Guid>>(nameof(FilterPermissionUsersAsync), new ClientProxyRequestTypeValue
        {
            { typeof(Guid), branchId },
            { typeof(string), permissionName },
            { typeof(Guid[]), userIds }
        });
    }
}
