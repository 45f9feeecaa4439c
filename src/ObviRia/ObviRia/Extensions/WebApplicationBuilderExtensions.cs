/*
 * Registers Code128Service in an IServiceCollection for dependency injection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace ObviRia.Extensions;

public static class WebApplicationBuilderExtensions
{
    public static void AddBarCodeServices(this IServiceCollection services)
    {
        // Transient lifetime: every resolution creates a new instance.
        services.AddTransient<Code128Service>();
    }
}
