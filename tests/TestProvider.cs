using System.IO;
using System.Runtime.Serialization;
using FuncLib;
using Xunit;

// Several jobs share files in the test folder (licence, log): run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FuncLib.Tests
{
    /// <summary>
    /// Tests begin behind the gate: the provider's constructor refuses any caller without the
    /// library's hash, so the tests take an FLibProvider whose constructor has not run and give
    /// it the logging the constructor would create.
    /// </summary>
    internal static class TestProvider
    {
        public static FLibProvider Create()
        {
            var provider = (FLibProvider)FormatterServices.GetUninitializedObject(typeof(FLibProvider));
            provider.Logging = new FLibLogging(provider)
            {
                Logfile = Path.Combine(Path.GetTempPath(), "FuncLib.Tests.log")
            };
            return provider;
        }
    }
}
