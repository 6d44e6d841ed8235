using AbpExt.BranchAuthority.Abstractions;
using BranchAuthorityServer;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pages.AbpExt.BranchAuthority.ClientProxies;
using Volo.Abp;
using Volo.Abp.Caching;
using Xunit;

namespace AbpExt.BranchAuthority.AspNetCore.Mvc.Client.Tests;

public class BranchAuthorityStoreTests
{
    private static readonly BranchAuthorityConfiguration Main = new() { Id = Guid.NewGuid(), Name = "Main", NormalizedName = "MAIN" },
        North = new() { Id = Guid.NewGuid(), Name = "North", NormalizedName = "NORTH" };
    private static readonly Guid Alice = Guid.NewGuid(), Bob = Guid.NewGuid();
    private static readonly Task<IServiceProvider> Services = StartAsync();

    private static async Task<IServiceProvider> StartAsync()
    {
        var builder = Host.CreateApplicationBuilder();
        builder.Configuration["RemoteServices:Default:BaseUrl"] = "http://127.0.0.1:5381";
        builder.Services.AddApplication<AbpExtBranchAuthorityAspNetCoreMvcClientModule>();
        var services = builder.Build().Services;
        await new BranchAuthorityAppService([Main, North],
            [new(Alice, "alice", North.Id, "Clerk", ["View"]), new(Alice, "alice", Main.Id, "Manager", ["View", "Approve"]), new(Bob, "bob", Main.Id, "Clerk", ["View"])],
            services.GetRequiredService<IDistributedCache<BranchAuthorityConfigurationCacheItem>>()).StartAsync("http://127.0.0.1:5381");
        return services;
    }

    [Fact]
    public async Task Finds_branches_by_name_id_or_user_and_keeps_them_for_the_request()
    {
        var services = await Services;
        var store = services.GetRequiredService<IBranchAuthorityStore>();
        // A fresh DefaultHttpContext gives the store somewhere to keep found branches for this
        // request; the assertions below count and reuse them.
        var httpContext = services.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();

        var byName = await store.FindAsync("NORTH");
        var byId = store.Find(North.Id);
        Assert.Equal(North.Id, byName?.Id);
        Assert.Equal(North.Id, byId?.Id);
        Assert.Equal(Main.Id, (await store.FindAsync(Main.Id))?.Id);
        Assert.Equal(Main.Id, store.Find("MAIN")?.Id);
        Assert.Null(await store.FindAsync("SOUTH"));
        Assert.Null(await store.FindAsync(Guid.Empty));
        // Six lookups ran above, two of them misses, so each lookup, hit or miss, adds its own
        // item.
        Assert.Equal(6, httpContext.Items.Count);
        // Assert.Same shows that repeat calls return the kept objects, not new ones.
        Assert.Same(byName, await store.FindAsync("NORTH"));
        Assert.Same(byId, store.Find(North.Id));
        // Alice's first listed membership is in North, and the server takes the first match as her
        // default.
        Assert.Equal(North.Id, (await services.GetRequiredService<AbpExtBranchAuthorityClientProxy>().FindDefaultUserBranchAsync(Alice)).BranchId);
    }

    [Fact]
    public async Task Lists_branches_and_a_users_branches_and_roles()
    {
        var store = (await Services).GetRequiredService<IBranchAuthorityStore>();

        Assert.Equal(["Main", "North"], (await store.GetListAsync()).Select(b => b.Name));
        // Alice belongs to both branches, and they come back in branch order even though her North
        // membership is listed first.
        Assert.Equal(["Main", "North"], (await store.GetUserAuthorityBranchConfigurationsAsync(Alice)).Values);
        Assert.Equal(["Manager"], await store.GetUserBranchRolesAsync(Alice, Main.Id));
    }

    [Fact]
    public async Task Finds_the_users_holding_a_permission_in_a_branch()
    {
        var store = (await Services).GetRequiredService<IBranchAuthorityStore>();

        // The filter li matches alice but not bob, although both hold View in Main.
        Assert.Equal(["alice"], (await store.GetPermissionUsersAsync(Main.Id, "View", "li", 10)).Select(u => u.UserName));
        // maxResultCount 1 cuts Main's two View holders down to one.
        Assert.Single(await store.GetPermissionUsersAsync(Main.Id, "View", "", 1));
        // Only alice holds Approve in Main, so bob is dropped from the given ids.
        Assert.Equal([Alice], await store.FilterPermissionUsersAsync(Main.Id, "Approve", [Alice, Bob]));
    }
}
