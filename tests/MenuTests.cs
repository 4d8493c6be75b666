/*
 * Boots the game at the main menu through Session, with or without saved player and settings
 * files, and checks the menu's buttons, sounds, saves and the scene each choice loads. Saves are
 * read back as JSON text from the session's data folder.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuOpensWithSavedSettingsAndContinueOnlyForAPlayer()
    {
        using (var first = new Session())
        {
            // With no saves the menu writes default volumes of 0.8, offers no Continue, and lists
            // 1920 x 1080 at 60 hz.
            Assert.Contains("[audio] BG", first.Log);
            Assert.DoesNotContain("shown ContinueButton", first.Show());
            Assert.Contains("\"musicVol\":0.8,\"effectVol\":0.8", first.Read("settings.ax"));
            Assert.Contains("dropdown Resolution 1920 x 1080 60 hz", first.Show());
        }
        using var later = new Session("{\"curLevel\":2,\"score\":5}", "{\"musicVol\":0.6,\"effectVol\":0.3}");
        string screen = later.Show();
        Assert.Contains("shown ContinueButton", screen);
        Assert.Contains("slider EffectVolume 0.3", screen);
        Assert.Contains("slider MusicVolume 0.6", screen);
        Assert.Equal((0.3f, 0.6f), (AudioManager.instance.GetVolumeEffect(), AudioManager.instance.GetVolumeMusic()));
        // Restoring the sliders from the save must not play the effectVolume sound that moving the
        // effect slider plays.
        Assert.DoesNotContain("effectVolume", later.Log);
    }

    [Fact]
    public void NewGameSavesLevelOneAndLoadsItAfterTheFade()
    {
        using var s = new Session();
        string said = s.Do("click StartGame.NewGame");
        // New Game plays its sounds, saves level 1, hides the title, bursts into particles and
        // gives each button cube a body; the level scene loads between 1.8 and 2 seconds.
        Assert.Contains("[audio] bam", said);
        Assert.Contains("[audio] ButtonClick", said);
        Assert.Contains("\"curLevel\":1,\"score\":0", s.Read("player.ax"));
        Assert.DoesNotContain("text Title", s.Show());
        Assert.NotEmpty(Session.All<ExplosionParticles>());
        Assert.All(Session.Find<StartGame>().buttonCubes, c => Assert.NotNull(c.GetComponent<Rigidbody2D>()));
        s.Do("wait 1.8");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        s.Do("wait 0.2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void NewGameOverASaveAsksFirst()
    {
        using var s = new Session("{\"curLevel\":3,\"score\":50}");
        s.Do("click StartGame.NewGame");
        // Over an existing save, New Game first shows a confirmation and keeps level 3 until it is
        // confirmed.
        Assert.Contains("shown ConfirmationPanel", s.Show());
        Assert.Contains("\"curLevel\":3", s.Read("player.ax"));
        s.Do("click StartGame.Confirmation", "wait 2");
        Assert.Contains("\"curLevel\":1,\"score\":0", s.Read("player.ax"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Theory]
    [InlineData(2, 2)]
    [InlineData(-1, 0)]
    public void ContinueLoadsTheSavedLevel(int saved, int scene)
    {
        // A saved level of -1 leaves Continue on scene 0.
        using var s = new Session($"{{\"curLevel\":{saved},\"score\":0}}");
        s.Do("click StartGame.Continue", "wait 2");
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OptionsSetVolumesScreenAndApplySaves()
    {
        using var s = new Session();
        Assert.Contains("[audio] effectVolume volume 0.5", s.Do("click Options.SetEffectVolume 0.5"));
        // Resolution option 0 is 1280 x 720; Apply saves the volumes and sets the screen, and the
        // level 1 music later starts at the saved 0.4.
        s.Do("click Options.SetResoliution 0", "click Options.SetFullscreen false", "click Options.Apply");
        Assert.Contains("\"musicVol\":0.8,\"effectVol\":0.5", s.Read("settings.ax"));
        Assert.Contains("screen 1280 x 720 fullscreen False", s.Show());
        Assert.Contains("dropdown Resolution 1280 x 720 60 hz ", s.Show());
        s.Do("click Options.SetMusicVolume 0.4", "click Options.Apply");
        Assert.Contains("\"musicVol\":0.4,\"effectVol\":0.5", s.Read("settings.ax"));
        Assert.Contains("[audio] 1 volume 0.4", s.Do("click StartGame.NewGame", "wait 2"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        using (var menu = new Session())
        {
            // Each block quits a different way: the menu button, the pause menu button, and E
            // while a form is steered.
            menu.Do("click StartGame.Quit");
            Assert.True(Engine.quitRequested);
        }
        using (var paused = Session.AtLevel(1, 1))
        {
            paused.Do("press Escape", "click PauseMenu.QuitGame");
            Assert.True(Engine.quitRequested);
        }
        using var playing = Session.AtLevel(1, 1);
        playing.Do("wait 3.1", "press E");
        Assert.True(Engine.quitRequested);
    }
}
