// Stand-in for ABP's Volo.Abp.DependencyInjection.
namespace Volo.Abp.DependencyInjection;

public interface ITransientDependency;

public class DisableConventionalRegistrationAttribute : Attribute;

public class DependencyAttribute : Attribute
{
    public bool ReplaceServices { get; set; }
}

public class ExposeServicesAttribute : Attribute
{
    /// <summary>
    /// serviceTypes is dropped here; ABP keeps the given types as ServiceTypes.
    /// </summary>
    public ExposeServicesAttribute(params Type[] serviceTypes)
    {
    }
}
