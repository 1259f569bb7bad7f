using System;
using System.Configuration;
using System.Reflection;

namespace Tests
{
    /// <summary>
    /// Under Mono, the first HttpUtility call in the test host (BindingLogin, SubmitGood) hands the
    /// process's configuration to System.Web, which then reads the test runner's config instead of
    /// Tests.dll.config: AppLog's appSettings vanish for the tests that follow. The programs' own exes
    /// are not affected. A test that logs through AppLog calls Restore first.
    /// </summary>
    public static class MonoConfig
    {
        public static void Restore()
        {
            FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            if (system != null && system.GetValue(null)?.GetType().Namespace == "System.Web.Configuration")
            {
                system.SetValue(null, Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            }
        }
    }
}
