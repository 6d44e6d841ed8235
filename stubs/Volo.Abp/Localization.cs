// Stand-in for ABP's Volo.Abp.Localization.
using Volo.Abp.Modularity;

namespace Volo.Abp.Localization;

public class AbpLocalizationModule : AbpModule;

public class AbpLocalizationOptions
{
    public TypeList GlobalContributors { get; } = new();
}

public class TypeList : List<Type>
{
    public void Add<T>()
    {
        Add(typeof(T));
    }
}
