/*
 * Holds a branch's id, display name and the normalized name used for lookups.
 */
namespace AbpExt.BranchAuthority.Abstractions;

public class BranchAuthorityConfiguration
{
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    public string NormalizedName { get; set; } = null!;
}
