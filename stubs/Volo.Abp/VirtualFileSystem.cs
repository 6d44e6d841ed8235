// Stand-in for ABP's Volo.Abp.VirtualFileSystem.
using Volo.Abp.Modularity;

namespace Volo.Abp.VirtualFileSystem;

public class AbpVirtualFileSystemModule : AbpModule;

public class AbpVirtualFileSystemOptions
{
    public VirtualFileSetList FileSets { get; } = new();
}

public class VirtualFileSetList : List<Type>
{
    public void AddEmbedded<T>()
    {
        // Only records the type; ABP loads that type's assembly's embedded files.
        Add(typeof(T));
    }
}
