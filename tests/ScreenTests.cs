/*
 * Walks the settings screen, its panels and their transitions, the loading spinner and language
 * switching through GameTest helpers, checking both what is on screen and what GameData keeps
 * across a relaunch. Each "back" step goes up one level, and "wait" steps give panel animations
 * time, so positions are read part way through and at the end.
 */
using System;
using System.IO;
using System.Linq;
using Data;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void SettingsScreenTogglesLinksAndWalksBackToTheQuit()
    {
        Launch();
        Do("tap UI.SettingsScreen.init", "wait 1");
        Assert.Equal("Game Version: 1.0", Text("Version"));
        // Sfx off sets the mute flag, and bgm off mutes the music source at once.
        Do("toggle sfx off", "toggle bgm off");
        Assert.True(GameData.sfxMute);
        Assert.True(AudioManager.instance.bgm.mute);
        // Graphic off drops the quality level to 0, and record quality on sets the high quality
        // share flag.
        Do("tap UI.SettingsScreen.SettingsInit", "wait 1", "toggle graphic off", "toggle recordQuality on");
        Assert.Equal(0, QualitySettings.level);
        Assert.True(GameData.shareVideoHiQuality);
        // The two link buttons write their targets to the console, so stdout is swapped for a
        // StringWriter and put back before the assertions.
        TextWriter output = Console.Out;
        var console = new StringWriter();
        Console.SetOut(console);
        Do("tap UI.SettingsScreen.PrivacyPolicy", "tap UI.SettingsScreen.ContactUs");
        Console.SetOut(output);
        Assert.Contains("privacy.php", console.ToString());
        Assert.Contains("mailto:", console.ToString());

        // Back goes from settings to the main panel, then closes the screen, then opens the quit
        // prompt, which the next back dismisses; confirming the prompt sets Host.quit.
        Do("back", "wait 1");
        Assert.Null(Find("SettingsPanel"));
        Assert.NotNull(Find("MainPanel"));
        Do("back", "wait 1");
        Assert.Null(Find("Background"));
        Do("back");
        Assert.NotNull(Find("QuitPrompt"));
        Do("back");
        Assert.Null(Find("QuitPrompt"));
        Do("back", "tap UI.SettingsScreen.QuitPromptConfirm");
        Assert.True(Host.quit);

        // The relaunch reads back the muted sound and the lower graphics.
        Relaunch();
        Assert.True(GameData.sfxMute && GameData.bgmMute && !GameData.bestGraphics);
        Assert.True(AudioManager.instance.bgm.mute);
    }

    [Fact]
    public void SettingsOnlyShowsJustTheSettingsPanelAndClosesTheScreen()
    {
        Launch();
        // In settings-only mode one back closes the whole screen instead of going to the main
        // panel, and the next back opens the quit prompt.
        Do("tap UI.SettingsScreen.InitSettingsOnly", "wait 1");
        Assert.NotNull(Find("SettingsPanel"));
        Assert.NotNull(Find("Background"));
        Assert.Null(Find("MainPanel"));
        Do("back", "wait 1");
        Assert.Null(Find("SettingsPanel"));
        Assert.Null(Find("Background"));
        Assert.Null(Find("MainPanel"));
        Assert.Null(Find("QuitPrompt"));
        Do("back");
        Assert.NotNull(Find("QuitPrompt"));
    }

    [Fact]
    public void PanelsSlideFadeAndMoveInAfterTheirDelayAndBackOut()
    {
        Launch();
        // Half a second in, the background has faded to 0.6 alpha and the main panel sits at y 0.
        Do("tap UI.SettingsScreen.init", "wait 0.5");
        var background = Find("Background").GetComponent<Image>();
        Assert.Equal(0.6f, background.color.a, 3);
        Transform main = Find("MainPanel").transform;
        Assert.Equal(0, main.position.y, 3);

        PanelAnimatorMovement credits = Field<PanelAnimatorMovement>(Find("SettingsScreen").GetComponent<UI.SettingsScreen>(), "creditsPanel");
        // With a 0.5 second delay, credits are still at their start of -800 after 0.4 seconds and
        // in place at 0 by 1.0.
        Scenes.Set(credits, "delay", 0.5f);
        Do("tap UI.SettingsScreen.CreditInit", "wait 0.4");
        var rect = (RectTransform)credits.transform;
        Assert.Equal(-800, rect.anchoredPosition.y);
        Do("wait 0.6");
        Assert.Equal(0, rect.anchoredPosition.y, 3);
        // 0.2 seconds into hiding, credits are between the two ends; once done, the panel is
        // inactive.
        Do("back", "wait 0.2");
        Assert.InRange(rect.anchoredPosition.y, -799, -1);
        Do("wait 0.5");
        Assert.False(credits.gameObject.activeSelf);

        // The anchored main panel starts at its end, so only a later show moves in from the start.
        Do("back", "wait 0.5");
        // The main panel slides out to -1000 over 0.5 to 1.1 seconds, and the background is gone.
        Assert.InRange(main.position.y, -999, -1);
        Do("wait 0.6");
        Assert.Equal(-1000, main.position.y, 3);
        Assert.Null(Find("Background"));
        Do("tap UI.SettingsScreen.init", "wait 0.5");
        Assert.InRange(main.position.y, -999, -1);

        // Both kinds of panel keep to their duration, and one put at its end slides out from there.
        Scenes.Set(main.GetComponent<PanelAnimatorMovementAnchor>(), "duration", 0.5f);
        // Credits are put at their end and then hidden, so 0.2 seconds later they are part way
        // out.
        credits.gameObject.SetActive(true);
        credits.gotoEnd();
        credits.hide();
        Do("wait 0.2");
        Assert.InRange(rect.anchoredPosition.y, -799, -1);
        Do("wait 0.3", "back", "wait 0.6");
        // With its 0.5 second duration, the main panel is fully out within 0.6 seconds.
        Assert.Equal(-1000, main.position.y, 3);
    }

    [Fact]
    public void LoadingSpinnerCyclesItsFrames()
    {
        Launch(splash: true);
        Do("wait 3");
        Image spinner = Find("Spinner").GetComponent<Image>();
        // Fifteen frames show exactly the three spinner sprites.
        var shown = Enumerable.Range(0, 15).Select(i => { Host.Frame(); return spinner.sprite.name; }).ToList();
        Assert.Equal(new[] { "spinner0", "spinner1", "spinner2" }, shown.Distinct().OrderBy(n => n));
        var single = Sprite.Create(new Texture2D(1, 1) { name = "still" }, new Rect(0, 0, 1, 1), Vector2.one, 1);
        spinner.GetComponent<UI.UIAnimator>().setFrames(new[] { single });
        // A single frame is shown at once by setFrames.
        Assert.Same(single, spinner.sprite);
    }

    [Fact]
    public void LanguageTogglesTranslatesAndIsKeptForTheNextLaunch()
    {
        Launch();
        Assert.Equal("Runner", LanguangeManager.getTranslation("runner_name"));
        // A missing key comes back as the key itself.
        Assert.Equal("no_such_key", LanguangeManager.getTranslation("no_such_key"));
        // Toggling from English to Indonesian changes the label, the flag sprite and the
        // translations.
        Do("tap UI.SettingsScreen.init", "tap UI.SettingsScreen.toggleLanguange");
        Assert.Equal("Indonesian", Text("Languange"));
        Assert.Equal("flag_indonesian", Find("LanguangeIcon").GetComponent<Image>().sprite.name);
        Assert.Equal("Pelari", LanguangeManager.getTranslation("runner_name"));
        Do("quit");

        // The relaunch keeps Indonesian, and toggling again returns to English translations.
        Relaunch();
        Assert.Equal("Indonesian", LanguangeManager.ActiveLanguange.languange);
        Do("tap UI.SettingsScreen.init", "tap UI.SettingsScreen.toggleLanguange");
        Assert.Equal("English", Text("Languange"));
        Assert.Equal("Free gift!", LanguangeManager.getTranslation("notification_bonus_title"));
    }
}
