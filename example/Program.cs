// Does the host application's part: starts the module and the remote API stand-in, then asks the store.
using AbpExt.BranchAuthority.Abstractions;
using AbpExt.BranchAuthority.AspNetCore.Mvc.Client;
using BranchAuthorityServer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Volo.Abp;
using Volo.Abp.Caching;

// Registers the branch authority client module, builds the host, and only then starts an
// in-process HTTP server. The server holds one branch, Main, and one member, alice, who has
// Orders.Approve there. It listens at the configured RemoteServices:Default:BaseUrl and receives
// the host's own typed distributed cache. Every store call below therefore goes through that
// server.
var builder = Host.CreateApplicationBuilder(args);
builder.Services.AddApplication<AbpExtBranchAuthorityAspNetCoreMvcClientModule>();
var services = builder.Build().Services;

var main = new BranchAuthorityConfiguration { Id = Guid.NewGuid(), Name = "Main", NormalizedName = "MAIN" };
await new BranchAuthorityAppService([main], [new(Guid.NewGuid(), "alice", main.Id, "Manager", ["Orders.Approve"])],
    services.GetRequiredService<IDistributedCache<BranchAuthorityConfigurationCacheItem>>())
    .StartAsync(builder.Configuration["RemoteServices:Default:BaseUrl"]!);

var store = services.GetRequiredService<IBranchAuthorityStore>();
Console.WriteLine($"FindAsync(\"MAIN\"): {(await store.FindAsync("MAIN"))?.Name}");
// ?? turns a missing branch into the text null, while the line above would print an empty name for
// a miss.
Console.WriteLine($"FindAsync(\"SOUTH\"): {(await store.FindAsync("SOUTH"))?.Name ?? "null"}");
Console.WriteLine($"Find(Main's id): {store.Find(main.Id)?.Name}");
// [0] throws if no Main member holds Orders.Approve; the empty filter matches every user name
// through the server's Contains check.
Console.WriteLine($"Orders.Approve in Main: {(await store.GetPermissionUsersAsync(main.Id, "Orders.Approve", "", 10))[0].UserName}");
