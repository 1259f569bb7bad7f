using Xunit;

namespace Tests
{
    /// <summary>
    /// Test classes that send the library's requests through Sites.StandInProxy. Its proxy address
    /// and BaseToolsCls.container are process-wide, so these classes must not run in parallel.
    /// </summary>
    [CollectionDefinition(Name)]
    public class StandInProxyCollection
    {
        public const string Name = "stand-in proxy";
    }
}
