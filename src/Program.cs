/*
 * Starts the WebAssembly app. It mounts App at #app and HeadOutlet after head, reads ApiUrl from
 * configuration, and registers the services with an HttpClient aimed at that URL. It then
 * initializes the authentication service before running. ConfigureServices is public and takes the
 * HttpClient factory as an argument, so another caller can register the same services with its own
 * client.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using briberia.Services;

namespace briberia
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            builder.RootComponents.Add<HeadOutlet>("head::after");

            // A missing ApiUrl gives null, and new Uri(null) throws, but only when an HttpClient
            // is first resolved, since the lambda runs lazily.
            var apiUrl = builder.Configuration["ApiUrl"];
            ConfigureServices(builder.Services, _ => new HttpClient { BaseAddress = new Uri(apiUrl) });

            var host = builder.Build();
            // Awaited before RunAsync, so the service has finished initializing before any
            // component renders.
            await host.Services.GetRequiredService<IAuthenticationService>().Init();
            await host.RunAsync();
        }

        public static void ConfigureServices(IServiceCollection services, Func<IServiceProvider, HttpClient> httpClient)
        {
            // In Blazor WebAssembly a scoped service lives as long as the app, so this factory
            // yields one HttpClient for the app.
            services.AddScoped(httpClient);
            services.AddScoped<ILocalStorageService, LocalStorageService>();
            services.AddScoped<IAuthenticationService, AuthenticationService>();
            services.AddScoped<IActivationService, ActivationService>();
            services.AddScoped<ILicensesService, LicensesService>();
            services.AddScoped<ILocalityService, LocalityService>();
            services.AddScoped<INotificationsService, NotificationsService>();
            services.AddScoped<IOperationsService, OperationsService>();
            services.AddScoped<IOperatorsService, OperatorsService>();
            services.AddScoped<IProductsService, ProductsService>();
            services.AddScoped<IRegistrationsService, RegistrationsService>();
            services.AddScoped<ISettingsService, SettingsService>();
            services.AddScoped<ISuppliersService, SuppliersService>();
            services.AddScoped<ITransferService, TransferService>();
            services.AddScoped<IUsersService, UsersService>();
            services.AddTelerikBlazor();
            services.AddAuthorizationCore();
            // Together with AddAuthorizationCore, this lets components read the user that
            // TokenAuthenticationStateProvider builds.
            services.AddScoped<AuthenticationStateProvider, TokenAuthenticationStateProvider>();
        }
    }
}
