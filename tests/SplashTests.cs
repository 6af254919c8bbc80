/*
 * Checks that the splash screen opens LoginScreen unless LoginCompleted is yes.
 */
using System.Collections.Generic;
using Xunit;

public class SplashTests : Scene
{
    [Theory]
    [InlineData(null, "LoginScreen")]
    [InlineData("yes", "HomeScreen")]
    public void OpensLoginOnFirstLaunchAndHomeWhenSignedIn(string loginCompleted, string scene)
    {
        // null prefs stands for a phone with no preferences at all.
        var prefs = loginCompleted == null ? null : new Dictionary<string, string> { ["LoginCompleted"] = loginCompleted };
        Assert.Equal(scene, Stage.Run("SplashScreenController", prefs: prefs).scene);
    }
}
