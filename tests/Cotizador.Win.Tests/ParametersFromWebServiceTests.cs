/*
 * Covers both outcomes of ParametersFromWebService: served a temporary three-line file it should
 * return true and write only keys the config already has, and with nothing listening it should
 * return false.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using GARVAVIK.Cotizador.Win.Managers;
using Xunit;

namespace GARVAVIK.Cotizador.Win.Tests
{
    /// <summary>
    /// Runs ParametersFromWebService against the parameter service replacement (stubs/ParameterService) on the
    /// WebServiceURL of the shipped config, and reads back what it saved to the config file (Mono's RefreshSection
    /// does not reload appSettings); each test puts the config file back as it found it.
    /// </summary>
    [Collection("Settings")]
    public class ParametersFromWebServiceTests
    {
        [Fact]
        public void ParametersFromWebService_SavesServedValuesOfKnownKeysAndSkipsTheOthers()
        {
            string parametersFile = Path.GetTempFileName();
            File.WriteAllLines(parametersFile, new[] { "GlobalInflation=0.045", "MinAmmountValue=750", "NoSuchParameter=1" });
            // The slash is appended because HttpListener prefixes must end in one; the stub then
            // answers on the configured resource name.
            HttpListener service = ParameterService.Program.Start(ConfigurationManager.AppSettings["WebServiceURL"] + "/",
                parametersFile, ConfigurationManager.AppSettings["WebServiceResource"]);
            try
            {
                KeepingConfig(() =>
                {
                    Assert.True(new ParameterManager().ParametersFromWebService());
                    Assert.Equal("0.045", Saved("GlobalInflation"));
                    Assert.Equal("750", Saved("MinAmmountValue"));
                    // MaxAge is not served, so 85 is the value the config already held.
                    Assert.Equal("85", Saved("MaxAge"));
                    // NoSuchParameter is served like the others but is expected to stay out of the
                    // config.
                    Assert.Null(Saved("NoSuchParameter"));
                });
            }
            finally
            {
                // Closing in finally frees the URL even when an assertion fails, so the no-service
                // test finds nothing listening.
                service.Close();
                File.Delete(parametersFile);
            }
        }

        [Fact]
        public void ParametersFromWebService_WithNothingListening_FailsAndKeepsTheConfig()
        {
            KeepingConfig(() =>
            {
                Assert.False(new ParameterManager().ParametersFromWebService());
                Assert.Equal("0.04", Saved("GlobalInflation"));
            });
        }

        private static string Saved(string key)
        {
            // Reads the file anew on each call; a key the file lacks gives null.
            KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }

        private static void KeepingConfig(Action action)
        {
            string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            string original = File.ReadAllText(configFile);
            try
            {
                action();
            }
            finally
            {
                // Writing the text back in finally leaves the config as found for the next test of
                // the collection, even after a failed assertion.
                File.WriteAllText(configFile, original);
                ConfigurationManager.RefreshSection("appSettings");
            }
        }
    }
}
