// Hosts the app in ASP.NET Core's Blazor host in place of the phone's BlazorWebView.
using VelraLor;
using VelraLor.Helpers;

var builder = WebApplication.CreateBuilder(args);
// Run from the build output, the framework's script and wwwroot are found through the static web assets manifest.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddSingleton<IAPIHelper, APIHelper>();

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
