/*
 * Drives the options window opened with Escape and the two music players, on the main camera and
 * on LogCam. Each test starts the game afresh, then clicks GUI controls found by kind and text and
 * steps frames or seconds of engine time. The sound scripts are steered through static flags set
 * directly: BeaverControl.jobsDone false stands for play running, and SoundMachine.songstart or
 * SoundForest.songstart asks for the next song on the following frame.
 */
using UnityEngine;
using Xunit;

public class OptionsTests
{
    static AudioSource Music(string camera) { return GameObject.Find(camera).audio; }

    [Fact]
    public void EscapeWindowSetsQualityCloudsVolumeAndQuitsAnUnstartedGame()
    {
        Game.Start();
        EngineHost.Key(KeyCode.Escape);
        Game.Frames(1);
        Assert.NotNull(Game.Control("Window", ""));

        // A toggle's text carries its value before the click, so the second click finds it as
        // Shadows=False and brings quality back to Good.
        Game.Click("Toggle", "Shadows=True");
        Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
        Game.Click("Toggle", "Shadows=False");
        Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);

        var carousel = BeaverScene.MainCamera.GetComponent<CloudCarousel>();
        var cloud = CloudCarousel.cloudArrayB[0];
        Assert.True(cloud);
        Game.Click("Toggle", "Clouds=True");
        Assert.False(carousel.enabled);
        // A destroyed Unity object converts to false, so turning clouds off removes the ring
        // clouds as well as disabling the carousel.
        Assert.False(cloud);
        Game.Click("Toggle", "Clouds=False");
        Assert.True(carousel.enabled);
        Assert.True(CloudCarousel.cloudArrayA[8] && CloudCarousel.cloudArrayB[8]);

        // Half way along the 16 steps: half volume, and a wood click.
        var click = (AudioSource)BeaverScene.MainCamera.GetComponents(typeof(AudioSource))[1];
        // Stopped first, so isPlaying afterwards can only come from the slider move.
        click.Stop();
        Game.Click("Slider", "16");
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.True(click.isPlaying);

        // One player chosen, then Quit before a family is picked: back to the title, no game.
        Game.Click("Button", "1Player ");
        Assert.Null(Game.Control("Window", ""));
        EngineHost.Key(KeyCode.Escape);
        Game.Frames(1);
        Game.Click("Button", "Quit");
        Assert.False(BeaversMain.hotseat || BeaversMain.gameStarted || ConnectionGUI.setWindow);
        Assert.NotNull(Game.Control("Button", "Hotseat"));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void SongFadesOutWhenPlayStartsAndEachResetMovesToTheNextSongAndCredit()
    {
        Game.Start();
        var music = Music("Main Camera");
        Assert.Equal("Song1", music.clip.name);
        Assert.NotNull(Game.Control("Label", "song by Band 1"));
        // A tenth of the volume a second, stopped once it is gone.
        BeaverControl.jobsDone = false;
        // Four half-second steps are two seconds, taking about 0.2 off the volume.
        for (int i = 0; i < 4; i++) EngineHost.Step(0.5f);
        Assert.InRange(music.volume, 0.5f, 0.6f);
        Assert.True(music.isPlaying);
        // Set near zero so the next steps drain it and the player stops without waiting out the
        // whole fade.
        music.volume = 0.01f;
        for (int i = 0; i < 2; i++) EngineHost.Step(0.5f);
        Assert.False(music.isPlaying);
        Assert.True(Game.Logged("Song Stopped"));

        BeaverControl.jobsDone = true;
        SoundMachine.songstart = true;
        Game.Frames(1);
        Assert.Equal("Song2", music.clip.name);
        // Moving to the next song also restores its volume to 0.7.
        Assert.Equal(0.7f, music.volume);
        Assert.True(music.isPlaying);
        Assert.NotNull(Game.Control("Label", "song by Band 2"));
        // Two more song starts wrap round to Song1 and its credit, so the songs cycle.
        for (int i = 0; i < 2; i++)
        {
            SoundMachine.songstart = true;
            Game.Frames(1);
        }
        Assert.Equal("Song1", music.clip.name);
        Assert.NotNull(Game.Control("Label", "song by Band 1"));
    }

    [Fact]
    public void ForestSongFadesInWhilePlayRunsAndMovesToTheNextSong()
    {
        Game.Start();
        var forest = Music("LogCam");
        Assert.False(forest.isPlaying);
        BeaverControl.jobsDone = false;
        // Play running starts the forest song from near silence: one half-second step leaves it
        // below 0.1, and two seconds leave it between 0.1 and 0.2.
        EngineHost.Step(0.5f);
        Assert.True(forest.isPlaying);
        Assert.InRange(forest.volume, 0.01f, 0.1f);
        for (int i = 0; i < 3; i++) EngineHost.Step(0.5f);
        Assert.InRange(forest.volume, 0.1f, 0.2f);

        // Once at full volume, a reset silences it; the next game fades it in again from nothing.
        forest.volume = 0.799f;
        // Set just under 0.8 so the next frames bring it to full volume without setting the stop
        // flag.
        Game.Frames(2);
        Assert.False(SoundForest.stop);
        BeaverControl.jobsDone = true;
        // With jobsDone true the reset stops the forest player; the next game's start fades it in
        // from below 0.1 again.
        BeaverScene.MainCamera.GetComponent<ConnectionGUI>().ResetGame();
        Game.Frames(1);
        Assert.False(forest.isPlaying);
        BeaverControl.jobsDone = false;
        EngineHost.Step(0.5f);
        Assert.True(forest.isPlaying);
        Assert.InRange(forest.volume, 0.01f, 0.1f);

        // As with the camera's songs, the forest songs cycle: two more starts return to
        // ForestSong1.
        SoundForest.songstart = true;
        Game.Frames(1);
        Assert.Equal("ForestSong2", forest.clip.name);
        Assert.True(forest.isPlaying);
        for (int i = 0; i < 2; i++)
        {
            SoundForest.songstart = true;
            Game.Frames(1);
        }
        Assert.Equal("ForestSong1", forest.clip.name);
        Assert.Empty(EngineHost.errors);
    }
}
