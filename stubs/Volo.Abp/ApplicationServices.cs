// Stand-in for ABP's Volo.Abp.Application.Services.
namespace Volo.Abp.Application.Services;

public interface IApplicationService;
