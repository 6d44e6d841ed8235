// Stand-in for ABP's Volo.Abp.Modularity.
using Microsoft.Extensions.DependencyInjection;

namespace Volo.Abp.Modularity;

public abstract class AbpModule
{
    internal IServiceCollection Services { get; set; } = null!;

    /// <summary>
    /// This is the only hook here; ABP modules also have pre-configure, post-configure and
    /// initialization hooks.
    /// </summary>
    public virtual void ConfigureServices(ServiceConfigurationContext context)
    {
    }

    protected void Configure<TOptions>(Action<TOptions> configureOptions)
        where TOptions : class
    {
        Services.Configure(configureOptions);
    }
}

public class DependsOnAttribute(params Type[] dependedTypes) : Attribute
{
    public Type[] DependedTypes { get; } = dependedTypes;
}

public class ServiceConfigurationContext(IServiceCollection services)
{
    public IServiceCollection Services { get; } = services;
}
