// Stand-in for ABP's Volo.Abp.AspNetCore.Mvc.Client.
using Volo.Abp.Modularity;

namespace Volo.Abp.AspNetCore.Mvc.Client;

/// <summary>
/// Unlike ABP's module, this one has no DependsOn, so it loads no further modules.
/// </summary>
public class AbpAspNetCoreMvcClientModule : AbpModule;

public class AbpAspNetCoreMvcClientCommonModule : AbpModule;

public class AbpAspNetCoreMvcClientCacheOptions;

public class RemoteLocalizationContributor;
