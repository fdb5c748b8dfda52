/*
 * Drives the game through GameTest's Launch, Relaunch, Do and Find helpers to check what carries
 * over between plays and what pays out: saved progress across a quit and relaunch, character
 * unlocks with their achievement and analytics reports, the secret character, the free gift and
 * task timers with their reminders, the trial offer on every fifth play and the rating prompt.
 * Most tests launch first and then set GameData fields directly to reach a state quickly. Two
 * tests call the GameData timing and offer methods without launching at all. Reminders are read
 * from the notification singleton only after a "quit" step, which is when the tests expect them to
 * be scheduled.
 */
using System;
using System.Linq;
using Data;
using Game;
using Helpers;
using UnityEngine;
using Xunit;
using Notifications = SA.Pattern.Singleton<UM_NotificationController>;

public class ProgressTests : GameTest
{
    [Fact]
    public void LaunchShowsTheSplashChecksTheNetworkAndLoadsTheGame()
    {
        // The splash launch runs the preloader that the other tests skip; one second in, the logo
        // is fully shown and Main does not exist yet.
        Launch(splash: true);
        Do("wait 1");
        Assert.True(Find("StudioLogo").GetComponent<CanvasGroup>().alpha >= 1);
        Assert.Null(Main.instance);
        // By six seconds the preloader is gone and Main exists, so the game scene has loaded
        // behind it.
        Do("wait 5");
        Assert.Null(Find("PreloaderScreen"));
        Assert.NotNull(Main.instance);
        // The stored connection flag must equal a fresh check, and the screen is set never to
        // sleep.
        Assert.Equal(Utility.CheckInternetConnection(), GameSettings.haveInternetConnection);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    [Fact]
    public void ProgressIsSavedOnQuitAndFoundOnTheNextLaunch()
    {
        Launch();
        // A first launch starts every timer now and writes them at once, with the default
        // character's unlock flag.
        Assert.Equal(GameData.firstTimeStart.Ticks.ToString(), PlayerPrefs.GetString("timeStartTask"));
        Assert.Equal(new[] { "runner" }, GameData.unlockedCharsID);
        Assert.Equal(1, PlayerPrefs.GetInt("runner"));
        Assert.Same(Character("runner"), Main.activeSkin);
        // Kept so the relaunch can be shown not to reset the first start time.
        DateTime firstStart = GameData.firstTimeStart;
        GameData.money = 75;
        GameData.UnlockCharacter(Character("cop"));
        Main.selectedSkin = Character("cop");
        // The claimed gift is 200 to 219 added to the 75 set above, which is where the 275 to 294
        // range after the relaunch comes from.
        Do("tap GiftPopupScreen.ClaimGift", "quit");

        Relaunch();
        Assert.Equal(firstStart, GameData.firstTimeStart);
        Assert.InRange(GameData.money, 275, 294);
        // One claimed gift makes numGift 1, and row 1 of the gift wait table is 120 seconds.
        Assert.Equal(120, GameData.nextGiftDuration);
        Assert.True(Character("cop").Unlocked && Character("runner").Unlocked);
        Assert.False(Character("nurse").Unlocked);
        // The skin selected before the quit is the active skin on the next launch, and the already
        // claimed gift does not pop up again.
        Assert.Same(Character("cop"), Main.activeSkin);
        Assert.Null(Find("GiftPopup"));
    }

    [Fact]
    public void UnlocksGiveAchievementsAndAreReportedOnce()
    {
        Launch();
        // The runner is unlocked from the start, so farmer and nurse bring the count to 2 and 3,
        // and no achievement is reported yet.
        GameData.UnlockCharacter(Character("farmer"));
        GameData.UnlockCharacter(Character("nurse"));
        Assert.Empty(GameServices.reported);
        // The cop makes 4 and reports unlock1; unlocking the cop a second time adds neither a
        // report nor an analytics hit, so the hits stop at count 4.
        GameData.UnlockCharacter(Character("cop"));
        Assert.Equal(new[] { "unlock1" }, GameServices.reported);
        GameData.UnlockCharacter(Character("cop"));
        Assert.Equal(new[] { "Characters/Unlocked/2", "Characters/Unlocked/3", "Characters/Unlocked/4" }, GoogleAnalytics.Client.hits);
        Assert.Equal(15, GameData.muteSampleBundle);

        // The first milestone needs exactly 4; the later ones fire again at each new unlock.
        Func<string, HumanBaseData> another = id =>
        {
            var character = ScriptableObject.CreateInstance<HumanBaseData>();
            character.characterID = id;
            return character;
        };
        // These bare character assets carry only an ID. Adding IDs straight to the list raises the
        // count to 7 without any report, so h1 makes 8 and h2 makes 9, and each reports unlock2.
        GameData.unlockedCharsID.AddRange(new[] { "a", "b", "c" });
        GameData.UnlockCharacter(another("h1"));
        GameData.UnlockCharacter(another("h2"));
        GameData.unlockedCharsID.AddRange(new[] { "d", "e" });
        // d and e bring the count to 11, so h3 makes 12, which reports unlock2 and then unlock3.
        GameData.UnlockCharacter(another("h3"));
        Assert.Equal(new[] { "unlock1", "unlock2", "unlock2", "unlock2", "unlock3" }, GameServices.reported);
    }

    [Fact]
    public void ExactlyTenPressesInTheCreditsUnlockTheSecretCharacter()
    {
        Launch();
        // Settings, then credits, is the path to the hidden button.
        Do("tap UI.SettingsScreen.init", "tap UI.SettingsScreen.CreditInit");
        // Eleven presses do not unlock the character, so the count must be exactly ten, not ten or
        // more.
        for (int i = 0; i < 11; i++) Do("tap UI.SettingsScreen.UnlockSecretChar");
        Do("back");
        Assert.False(GameData.SecretCharacterUnlocked);

        // Reopening credits starts the count over, since ten further presses are enough here.
        Do("tap UI.SettingsScreen.init", "tap UI.SettingsScreen.CreditInit");
        for (int i = 0; i < 10; i++) Do("tap UI.SettingsScreen.UnlockSecretChar");
        Do("back", "quit");
        Assert.True(Character("vampire").Unlocked);
        Assert.Equal(1, PlayerPrefs.GetInt("vampire"));
        Assert.Equal(1, PlayerPrefs.GetInt("SecretCharacterUnlocked"));
        // The vampire is the second unlocked character, so there is a single analytics hit, with
        // count 2.
        Assert.Equal("Characters/Unlocked/2", GoogleAnalytics.Client.hits.Single());
    }

    [Fact]
    public void FreeGiftIsClaimedThenWaitsAndIsRemindedOf()
    {
        Launch();
        // The popup shows the amount before the claim; with no gifts taken yet it comes from the
        // first table row, 200 to 219.
        int gift = int.Parse(Text("GiftValue"));
        Assert.InRange(gift, 200, 219);
        Do("tap GiftPopupScreen.ClaimGift", "wait 1");
        // Money starts at 0 in this test, so after the claim it equals the shown value.
        Assert.Equal(gift, GameData.money);
        Assert.Equal(1, GameData.numGift);
        Assert.Null(Find("GiftPopup"));
        // Starting the game again while the next gift wait runs must not reopen the popup.
        Main.instance.initGame();
        Assert.Null(Find("GiftPopup"));

        // From the 6th gift on, a reminder comes when the wait is over.
        GameData.numGift = 5;
        // A 3600 second wait with 1000 seconds already gone leaves 2600, so the reminder is due in
        // 2599 to 2600 seconds, depending on the time spent before the quit.
        GameData.nextGiftDuration = 3600;
        GameData.timeStartToNextGift = DateTime.UtcNow.AddSeconds(-1000);
        Do("quit");
        // Item4 tells the reminder kinds apart: 0 for the gift here, 1 for the task below.
        var reminder = Notifications.Instance.scheduled.Single(n => n.Item4 == 0);
        Assert.Equal("Free gift!", reminder.Item1);
        Assert.InRange(reminder.Item3, 2599, 2600);
    }

    [Fact]
    public void GiftAndTaskWaitsAndGiftAmountsFollowTheirTables()
    {
        // Index n is the number of gifts taken so far; each entry is the wait in seconds before
        // the next gift, and each amounts row is the inclusive range of its value.
        float[] giftWaits = { 0, 120, 120, 300, 1800, 3600, 10800, 21600, 21600 };
        int[,] amounts = { { 200, 219 }, { 200, 219 }, { 160, 179 }, { 100, 149 }, { 90, 109 }, { 50, 69 }, { 80, 99 }, { 70, 119 }, { 70, 119 } };
        for (int n = 0; n < giftWaits.Length; n++)
        {
            GameData.numGift = n;
            Assert.Equal(giftWaits[n], GameData.getNextGiftPlayTime());
            // The amount is random, so 300 draws per row check that it stays within the bounds.
            for (int i = 0; i < 300; i++) Assert.InRange(GameData.getFreeGiftValue(), amounts[n, 0], amounts[n, 1]);
        }
        float[] taskWaits = { 300, 300, 600, 600, 600, 1200, 1200, 1200, 2400, 2400, 2400, 7200, 7200 };
        // Each task wait is looked up by the index passed in, from 300 seconds up to 7200.
        for (int n = 0; n < taskWaits.Length; n++) Assert.Equal(taskWaits[n], GameData.getTaskWaitRefreshTime(n));
    }

    [Fact]
    public void EveryFifthPlayOffersATrialThatRunsForFivePlays()
    {
        Launch();
        // Four plays are done, so this death makes the fifth, which brings up the trial offer.
        GameData.numPlay = 4;
        HumanBase.activeHuman.Die();
        Do("wait 3");
        Assert.NotNull(Find("SampleBundle"));
        // The camera is orthographic while the offer is open and goes back to perspective once a
        // character is picked.
        Assert.True(GameCamera.instance.cam.orthographic);
        Assert.Equal(5, GameData.muteSampleBundle);
        Do("tap SampleBundle.pickChar2");
        Assert.Null(Find("SampleBundle"));
        Assert.False(GameCamera.instance.cam.orthographic);
        // The picked trial skin is active without being unlocked, with five tries.
        HumanBaseData trial = Main.activeSkin;
        Assert.False(trial.Unlocked);
        Assert.Same(trial, Main.sampleBundleSkin);
        Assert.Equal(5, GameData.sampleBundleTriesLeft);

        // Five more deaths use up the tries. The trial skin is then cleared and the selected skin
        // returns, the play count has reached 10, the offer shows again, and back closes it.
        for (int i = 0; i < 5; i++)
        {
            HumanBase.activeHuman.Die();
            Do("wait 3");
        }
        Assert.Null(Main.sampleBundleSkin);
        Assert.Same(Main.selectedSkin, Main.activeSkin);
        Assert.NotNull(Find("SampleBundle"));
        Do("back");
        Assert.Null(Find("SampleBundle"));
    }

    [Fact]
    public void TrialIsOfferedOnEveryFifthPlayOnlyWhenNotMutedAndNoTrialRuns()
    {
        GameData.sampleBundleTriesLeft = 0;
        GameData.muteSampleBundle = 0;
        // Sets the play count and asks whether an offer would be made.
        Func<int, bool> offered = plays => { GameData.numPlay = plays; return GameData.haveSampleBundle(); };
        // Zero plays get no offer, even though zero divides by five.
        Assert.False(offered(0));
        Assert.True(offered(5));
        Assert.False(offered(6));
        // Any nonzero mute count blocks the offer, and so does a trial with tries left.
        GameData.muteSampleBundle = 1;
        Assert.False(offered(10));
        GameData.muteSampleBundle = 0;
        GameData.sampleBundleTriesLeft = 1;
        Assert.False(offered(10));
    }

    [Fact]
    public void RatingIsAskedOnlineWithThreeCharactersUntilDeclined()
    {
        Launch();
        GameSettings.haveInternetConnection = true;
        // The runner and the farmer make two characters, which is not enough; the nurse makes
        // three, and that allows the prompt.
        GameData.UnlockCharacter(Character("farmer"));
        Assert.False(GameData.canShowRate());
        GameData.UnlockCharacter(Character("nurse"));
        Assert.True(GameData.canShowRate());
        // Going offline or declining turns the prompt off again.
        GameSettings.haveInternetConnection = false;
        Assert.False(GameData.canShowRate());
        GameSettings.haveInternetConnection = true;
        GameData.askForRate = false;
        Assert.False(GameData.canShowRate());
    }

    [Fact]
    public void TaskComesAfterItsWaitPaysWhenDoneAndRemindsOfTheNext()
    {
        Launch();
        GameTaskManager tasks = GameTaskManager.Instance;
        // The launch has just set the task start time to now, so the first 300 second wait is not
        // over and no task is given.
        Main.instance.initGame();
        Assert.Null(tasks.activeTask);
        // 301 seconds ago passes the first wait, so the next start gives a task.
        GameData.timeStartTask = DateTime.UtcNow.AddSeconds(-301);
        Main.instance.initGame();
        GameTask task = tasks.activeTask;
        Assert.NotNull(task);

        GameManager.GodMode = true;
        Do("tap GameManager.StartGame");
        HumanBase.activeHuman.isChased = true;
        // God mode keeps the runner alive while Host.Run is given one more than the task goal; at
        // the end the task is done and cleared.
        Host.Run(task.goal + 1);
        Assert.Null(tasks.activeTask);
        // No gift was claimed, so money rose from 0 by exactly the reward.
        Assert.Equal(task.reward, GameData.money);
        Do("quit");
        var reminder = Notifications.Instance.scheduled.Single(n => n.Item4 == 1);
        Assert.Equal("New task", reminder.Item1);
        // The next task wait is 300 seconds from the table, less the time spent before the quit.
        Assert.InRange(reminder.Item3, 290, 300);
    }
}
