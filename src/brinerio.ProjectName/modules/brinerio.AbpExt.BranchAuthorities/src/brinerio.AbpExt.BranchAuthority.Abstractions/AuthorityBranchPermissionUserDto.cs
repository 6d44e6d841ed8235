/*
 * Carries a user's id and name, as permission-holder queries return them.
 */
namespace AbpExt.BranchAuthority.Abstractions;

public class AuthorityBranchPermissionUserDto
{
    public Guid Id { get; set; }

    public string UserName { get; set; } = null!;
}
