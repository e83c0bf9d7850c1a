/*
 * Builds the Autofac container when Android creates the application, which happens before any
 * activity is constructed, and publishes it through a static property. Screens then resolve from
 * it: LoginActivity opens a lifetime scope on it in its constructor, and PlainFragment resolves
 * services in its field initializer.
 */
using Android.App;
using AndroidApp.Source.Platform;
using AndroidApp.Source.Util;
using Autofac;
using Shared.Source.Analytics;
using Shared.Source.Api.Veldania;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.Login;
using Shared.Source.Biometrics;
using Shared.Source.Config;
using Shared.Source.Platform;
using Shared.Source.Platform.DeepLinks;
using Shared.Source.Session;
using Shared.Source.Util;

namespace AndroidApp
{
    /// <summary>
    /// The app's process-wide state: Container holds the app's classes, built once when the app starts.
    /// </summary>
    [Application]
    public class EmployeeMobileApp : Application
    {
        /// <summary>
        /// This is null until OnCreate has run, and only OnCreate assigns it.
        /// </summary>
        public static IContainer Container { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();
            // This must finish before any screen is constructed, because screens read Container in
            // their constructors and field initializers.
            Container = BuildContainer();
        }

        /// <summary>
        /// Services are single instances for the whole app; each resolve of a view model makes a new one.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();

            // Android implementations in this app are bound to the shared interfaces, and each is
            // kept as one instance per container.
            builder.RegisterType<SecureStore>().As<ISecureStore>().SingleInstance();
            builder.RegisterType<SettingsStore>().As<ISettingsStore>().SingleInstance();
            builder.RegisterType<Logger>().As<ILogger>().SingleInstance();
            builder.RegisterType<PlatformSelector>().As<IPlatformSelector>().SingleInstance();
            builder.RegisterType<VersionProvider>().As<IVersionProvider>().SingleInstance();
            builder.RegisterType<PlatformAnalytics>().As<IPlatformAnalytics>().SingleInstance();
            builder.RegisterType<BiometricsController>().As<IBiometricsController>().SingleInstance();
            builder.RegisterType<BrandingHelper>().As<IBrandingHelper>().SingleInstance();

            // Shared-layer services, also kept as one instance per container.
            builder.RegisterType<AnalyticsController>().As<IAnalyticsController>().SingleInstance();
            builder.RegisterType<DeepLinkParser>().As<IDeepLinkParser>().SingleInstance();
            builder.RegisterType<AppUpdater>().As<IAppUpdater>().SingleInstance();
            builder.RegisterType<AppConfiguration>().As<IAppConfiguration>().SingleInstance();
            builder.RegisterType<VeldaniaRepository>().As<IVeldaniaRepository>().SingleInstance();
            builder.RegisterType<UserAccessController>().As<IUserAccessController>().SingleInstance();

            // No lifetime is set, so Autofac's default applies. Each resolve creates a new view
            // model, and the lifetime scope that resolved it owns it and disposes it with the
            // scope if it is disposable.
            builder.RegisterType<LoginViewModel>();
            builder.RegisterType<AssetAllocationViewModel>();
            builder.RegisterType<AllFundsListViewModel>();
            builder.RegisterType<InvestmentListFilterViewModel>();
            builder.RegisterType<FundDetailsViewModel>();

            // Build fixes the registrations, so nothing can be added to the container afterwards.
            return builder.Build();
        }
    }
}
