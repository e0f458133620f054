/*
 * Starts the launch example on a new data folder and checks that the first page printed is the
 * terms page with its accept label.
 */
using System.Collections.Generic;
using Xunit;

namespace FenviLix.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheTermsPage()
        {
            var launch = Device.Start("examples/Launch", "", new Dictionary<string, string> { ["FENVILIX_DATA"] = Device.NewDataFolder() });
            string output = launch.StandardOutput.ReadToEnd();
            Assert.True(launch.WaitForExit(60000));
            // On a nonzero exit the message lists Device.Errors.
            Assert.True(launch.ExitCode == 0, string.Join("\n", Device.Errors));
            Assert.StartsWith("Page: FenviLix.TermsAndConditions", output);
            Assert.Contains("Label: I accept Terms and Conditions", output);
        }
    }
}
