/*
 * Declares an empty options class that carries no settings yet.
 */
namespace AbpExt.BranchAuthority.Abstractions;

public class AbpExtBranchAuthorityOptions;
