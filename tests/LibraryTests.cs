/*
 * Checks the input validators and the save systems directly, without playing a level.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    // Types each character as the input field does: the validator edits text and caret.
    static (string text, int pos) Type(TMP_InputValidator validator, string typed)
    {
        string text = "";
        int pos = 0;
        foreach (char ch in typed)
        {
            int caret = pos;
            char accepted = validator.Validate(ref text, ref pos, ch);
            // A '\0' return drops the character; otherwise it is appended only when the validator
            // left the text at its old length, so text a validator wrote itself, such as the phone
            // format's bracket, is not doubled.
            if (accepted != '\0' && text.Length == caret) text += accepted;
        }
        return (text, pos);
    }

    [Fact]
    public void DigitValidatorAcceptsDigitsOnly()
    {
        var v = ScriptableObject.CreateInstance<TMP_DigitValidator>();
        // Letters, the hyphen and the space are refused, leaving 2024 with the caret at 4.
        Assert.Equal(("2024", 4), Type(v, "2a0-2 4"));
    }

    [Fact]
    public void PhoneValidatorFormatsTypedDigits()
    {
        var v = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
        Assert.Equal(("(123) 456-7890", 14), Type(v, "12x3456-7890"));
        Assert.Equal("(12", Type(v, "12").text);
    }

    [Fact]
    public void ProgressAndSettingsSaveLoadAndHighScoresOnlyRise()
    {
        using var s = new Session();
        // Booting writes settings, so the file is deleted to make this a first launch again.
        File.Delete(Path.Combine(s.data, "settings.ax"));
        Assert.True(SettingsSystem.FirstLaunch());
        Assert.True(ProgressSystem.NewPlayer());
        SettingsSystem.ApplyAudio(new Setting(0.25f, 0.5f));
        ProgressSystem.Save(2, 40);
        Assert.False(SettingsSystem.FirstLaunch());
        Assert.Equal((0.25f, 0.5f), (SettingsSystem.LoadSettings().effectVol, SettingsSystem.LoadSettings().musicVol));
        Assert.Equal((2, 40), (ProgressSystem.LoadPlayer().curLevel, ProgressSystem.LoadPlayer().score));
        Assert.Equal(0, ProgressSystem.LoadLevelHighScore(2));
        ProgressSystem.SaveHighScore(2, 30);
        // A lower score leaves 30 in place, and text that is not a number reads as 0.
        ProgressSystem.SaveHighScore(2, 20);
        Assert.Equal(30, ProgressSystem.LoadLevelHighScore(2));
        File.WriteAllText(Path.Combine(s.data, "2levelHighScore.ax"), "junk");
        Assert.Equal(0, ProgressSystem.LoadLevelHighScore(2));
    }
}
