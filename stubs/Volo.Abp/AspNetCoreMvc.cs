// Stand-in for ABP's Volo.Abp.AspNetCore.Mvc.
using Volo.Abp.Modularity;

namespace Volo.Abp.AspNetCore.Mvc;

public class AbpAspNetCoreMvcContractsModule : AbpModule;
