// Stands in for the phone's secure storage (MAUI Essentials): values are kept in memory for the life of the process.
using System.Collections.Concurrent;

namespace Microsoft.Maui.Storage
{
    public class SecureStorage
    {
        public static SecureStorage Default { get; } = new SecureStorage();

        private readonly ConcurrentDictionary<string, string> _values = new();

        /// <summary>
        /// Null when the key was never set.
        /// </summary>
        public Task<string?> GetAsync(string key)
        {
            return Task.FromResult(_values.TryGetValue(key, out var value) ? value : null);
        }

        public Task SetAsync(string key, string value)
        {
            _values[key] = value;
            return Task.CompletedTask;
        }
    }
}
