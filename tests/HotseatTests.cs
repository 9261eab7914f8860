using UnityEngine;
using Xunit;

public class HotseatTests
{
    [Fact]
    public void HotseatStartsWithCoinTossAndNamePrompt()
    {
        Game.Start();
        Assert.NotNull(Game.Control("Button", "HOST"));
        Game.Click("Button", "Hotseat");
        Assert.True(BeaversMain.gameStarted);
        Assert.True(BeaversMain.playerTurn == 1 || BeaversMain.playerTurn == 2);
        Game.Frames(500);
        Assert.True(Game.Logged("goes first") || Game.Logged("first"));
        var field = GUIHost.Find("TextField", "textfield");
        Assert.Equal("player " + BeaversMain.playerTurn, field.text);
        Assert.Empty(EngineHost.errors);
    }
}
