using System.IO.IsolatedStorage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObreNo.Tests
{
    /// <summary>
    /// The store outlives a run, so each test class starts from an empty one.
    /// </summary>
    public static class IsolatedStore
    {
        public static void Clear()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.Remove();
            }
            IsolatedStorageSettings.ApplicationSettings.Clear();
        }
    }
}
