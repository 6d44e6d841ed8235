// Stand-in for ABP's Volo.Abp.Threading.
namespace Volo.Abp.Threading;

public interface ICancellationTokenProvider;

public class NullCancellationTokenProvider : ICancellationTokenProvider;

public static class AsyncHelper
{
    public static TResult RunSync<TResult>(Func<Task<TResult>> func)
    {
        // Blocks on a thread-pool task, whereas ABP's helper runs the function in an async
        // context.
        return Task.Run(func).GetAwaiter().GetResult();
    }
}
