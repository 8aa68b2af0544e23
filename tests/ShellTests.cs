/*
 * The splash scene still shows after half a second; one more second later, the main menu is
 * active.
 */
using UnityEngine;
using Xunit;

public class ShellTests
{
    [Fact]
    public void SplashWaitsThenLoadsTheMainMenu()
    {
        using var h = new Harness("Splash");
        h.Run("wait 0.5");
        Assert.Equal("Splash", Host.ActiveScene);
        h.Run("wait 1");
        Assert.Equal("main", Host.ActiveScene);
    }
}
