/*
 * Wraps a possibly null branch for the distributed cache; the name_ and id_ prefixes keep name
 * keys and id keys from ever colliding.
 */
namespace AbpExt.BranchAuthority.Abstractions;

public class BranchAuthorityConfigurationCacheItem
{
    public BranchAuthorityConfiguration? Value { get; set; }

    public static string CalculateCacheKey(string normalizedName)
    {
        return "name_" + normalizedName;
    }

    public static string CalculateCacheKey(Guid id)
    {
        return "id_" + id;
    }
}
