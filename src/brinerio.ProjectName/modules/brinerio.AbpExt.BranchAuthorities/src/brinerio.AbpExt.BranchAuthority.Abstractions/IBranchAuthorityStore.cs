/*
 * Defines the host-side branch store. It offers async and synchronous lookups by normalized name
 * or id that give null when nothing matches. It also lists branches, maps a user's branches, reads
 * a user's roles in a branch, and queries permission holders. Its members mirror the app service
 * contract and add the synchronous Find pair.
 */
namespace AbpExt.BranchAuthority.Abstractions;

public interface IBranchAuthorityStore
{
    Task<BranchAuthorityConfiguration?> FindAsync(string normalizedName);

    Task<BranchAuthorityConfiguration?> FindAsync(Guid id);

    Task<IReadOnlyList<BranchAuthorityConfiguration>> GetListAsync(bool includeDetails = false);

    Task<Dictionary<Guid, string>> GetUserAuthorityBranchConfigurationsAsync(Guid userId);

    BranchAuthorityConfiguration? Find(string normalizedName);

    BranchAuthorityConfiguration? Find(Guid id);

    Task<string[]> GetUserBranchRolesAsync(Guid userId, Guid branchId);

    Task<List<AuthorityBranchPermissionUserDto>> GetPermissionUsersAsync(Guid branchId, string permissionName, string filter, int maxResultCount);

    Task<List<Guid>> FilterPermissionUsersAsync(Guid branchId, string permissionName, Guid[] userIds);
}
