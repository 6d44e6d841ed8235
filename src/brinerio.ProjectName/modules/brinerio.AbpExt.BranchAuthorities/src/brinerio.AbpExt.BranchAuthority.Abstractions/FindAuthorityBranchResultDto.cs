/*
 * Reports a branch lookup: whether it matched, plus that branch's id and name.
 */
namespace AbpExt.BranchAuthority.Abstractions;

public class FindAuthorityBranchResultDto
{
    public bool Success { get; set; }

    public Guid? BranchId { get; set; }

    public string? Name { get; set; }
}
