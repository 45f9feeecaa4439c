using ObviRia;
using Microsoft.Extensions.DependencyInjection;

namespace ObviRia.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds the BarCode services to the dependency injection container.
        /// </summary>
        /// <param name="services">The services collection.</param>
        public static void AddBarCodeServices(this IServiceCollection services)
        {
            // Code128Service has no fields, so a new instance per resolution only costs the
            // allocation.
            services.AddTransient<Code128Service>();
        }
    }
}
