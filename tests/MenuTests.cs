using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuOpensWithMusicAndEnglishTexts()
    {
        Run("wait 0.1");
        string screen = Show();
        Assert.Contains("Scene Menu (0)", screen);
        Assert.Contains("Music (0, 0, 0) | audio Menu theme playing", screen);
        Assert.Contains("0: Text (0, 0, 0) | text \"New game\"", screen);
    }
}
