// Stand-in for ABP's Volo.Abp.Authorization.
using Volo.Abp.Modularity;

namespace Volo.Abp.Authorization;

public class AbpAuthorizationModule : AbpModule;
