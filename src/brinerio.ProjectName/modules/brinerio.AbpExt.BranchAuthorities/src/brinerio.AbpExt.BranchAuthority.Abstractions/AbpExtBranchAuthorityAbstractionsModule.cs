/*
 * Declares an ABP module with no dependencies and no configuration.
 */
using Volo.Abp.Modularity;

namespace AbpExt.BranchAuthority.Abstractions;

public class AbpExtBranchAuthorityAbstractionsModule : AbpModule;
