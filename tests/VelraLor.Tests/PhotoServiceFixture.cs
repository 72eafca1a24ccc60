extern alias PhotoService;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using VelraLor.Helpers;

namespace VelraLor.Tests
{
    /// <summary>
    /// Runs the photo service stand-in on a loopback port for every test in the collection.
    /// </summary>
    public class PhotoServiceFixture : IDisposable
    {
        private readonly WebApplicationFactory<PhotoService::PhotoData> _factory = new();

        public PhotoServiceFixture()
        {
            _factory.UseKestrel(0);
            _factory.StartServer();
        }

        /// <summary>
        /// The app's own helper, configured as the app configures it; the stand-in's key unless another is given.
        /// </summary>
        public APIHelper CreateAPIHelper(string? key = null)
        {
            var settings = new Dictionary<string, string?>
            {
                ["ApiUrl"] = _factory.ClientOptions.BaseAddress.ToString(),
                ["ApiKey"] = key ?? _factory.Services.GetRequiredService<IConfiguration>()["ApiKey"],
            };
            return new APIHelper(new ConfigurationBuilder().AddInMemoryCollection(settings).Build());
        }

        public void Dispose()
        {
            _factory.Dispose();
        }
    }

    /// <summary>
    /// One collection, so the tests that share the static secure storage never run in parallel.
    /// </summary>
    [CollectionDefinition("PhotoService")]
    public class PhotoServiceCollection : ICollectionFixture<PhotoServiceFixture>
    {
    }

    /// <summary>
    /// Renders the app's pages with the real APIHelper against the stand-in, starting with nothing saved.
    /// </summary>
    [Collection("PhotoService")]
    public abstract class PageTest : BunitContext
    {
        protected PageTest(PhotoServiceFixture service)
        {
            DefaultWaitTimeout = TimeSpan.FromSeconds(10);
            Services.AddSingleton<IAPIHelper>(service.CreateAPIHelper());
            SaveDetails(string.Empty, string.Empty, string.Empty);
        }

        protected BunitNavigationManager Nav => Services.GetRequiredService<BunitNavigationManager>();

        protected static void SaveDetails(string projectID, string studentID, string lastName)
        {
            SecureStorage.Default.SetAsync("ProjectID", projectID);
            SecureStorage.Default.SetAsync("StudentID", studentID);
            SecureStorage.Default.SetAsync("LastName", lastName);
            SecureStorage.Default.SetAsync("RefreshDate", string.Empty);
        }

        protected static void Eventually(Func<bool> condition)
        {
            Assert.True(SpinWait.SpinUntil(condition, DefaultWaitTimeout));
        }

        protected static string? Saved(string key)
        {
            return SecureStorage.Default.GetAsync(key).Result;
        }
    }
}
