/*
 * Plays rounds on GameManager through GameTest helpers and checks what a round starts, spawns,
 * culls and ends with: start and end events, exploding vehicles, the level climb under god mode,
 * distance culling, vehicles per map theme, weather, lighting, debug controls, coins, effects and
 * sounds, recording and seasons. Time moves forward only through "wait" steps and Host.Frame, so
 * each assertion reads the state the game's own updates reached in that span. Private fields are
 * read with the Field helper, and one private method is called through reflection.
 */
using System.Linq;
using Data;
using Enemy;
using Game;
using Map;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void RoundStartsEndsInWastedAndTheNextOneOpensWithTwoZombies()
    {
        Launch();
        GameManager game = GameManager.instance;
        Assert.Empty(game.enemies);
        Do("tap GiftPopupScreen.ClaimGift", "tap GameManager.StartGame");
        Assert.True(game.ingame);
        // Starting the first round also marks the tutorial as completed and logs a level start
        // event.
        Assert.True(GameData.tutorialCompleted);
        Assert.Contains(Fabric.Answers.Answers.events, e => e.StartsWith("LevelStart"));
        // Without god mode the round ends within 30 seconds, logs a level end event and counts one
        // play.
        Do("wait 30");
        Assert.Contains(Fabric.Answers.Answers.events, e => e.StartsWith("LevelEnd"));
        Assert.False(game.ingame);
        Assert.Equal(1, GameData.numPlay);
        // Three seconds later the next round opens with two zombies already chasing the runner.
        Do("wait 3");
        Assert.Equal(2, game.enemies.Count);
        Assert.True(HumanBase.activeHuman.isChased);
    }

    [Fact]
    public void ChargingVehicleExplodesAtThePlayerAndEndsTheRound()
    {
        Launch();
        GameManager game = GameManager.instance;
        Do("tap GameManager.StartGame");
        Vector3 player = HumanBase.activeHuman.transform.position;
        // The car is placed 30 units along x from the runner and turned to face back along
        // negative x, toward him.
        ExplodingVehicles car = Object.Instantiate(game.currentExplodingVehicle[0], player + new Vector3(30, 0, 0), Quaternion.LookRotation(new Vector3(-1, 0, 0)));
        car.ActiveCharge();
        Do("wait 2");
        // A destroyed Unity object compares as false, so this shows the car is gone, replaced by
        // its explosion.
        Assert.False(car);
        Assert.NotNull(Find("Explosion(Clone)"));
        Assert.False(game.ingame);
    }

    [Fact]
    public void GodModeClimbsEveryLevelWithItsSpawns()
    {
        Launch();
        GameManager game = GameManager.instance;
        // God mode keeps the round alive, so every 15 second level step can be reached.
        Do("tap GameManager.toggleGodMode", "tap GameManager.StartGame");
        Assert.Equal("God", Text("GodMode"));
        HumanBase.activeHuman.isChased = true;

        // 15.2 seconds crosses the first step to Level 2, and the camera's x follows the runner's
        // camera lock to three decimals.
        Do("wait 15.2");
        Assert.Equal("Level 2", Text("LevelText"));
        Assert.Equal(HumanBase.activeHuman.cameraLockPuppet.position.x, Find("Camera").transform.position.x, 3);
        // Level 2 caps enemies at 8, spawns the helicopter and survivors but not vehicles, raises
        // the music pitch to 1.01, and every enemy uses enemy data 1.
        Assert.Equal(8, GameManager.maxEnemy);
        Assert.True(game.spawnHeli && game.spawnSurvivors && !game.spawnVehicles);
        Assert.Equal(1.01f, AudioManager.instance.bgm.pitch, 3);
        Assert.NotNull(Object.FindObjectOfType<DropHeli>());
        Assert.NotNull(Find("Sfx breaking_news"));
        Assert.All(game.enemies, e => Assert.Same(game.getEnemydata(1), Field<EnemyData>(e, "data")));

        Do("wait 15");
        // Level 3 lowers the cap to 6 and turns on vehicles and mines in place of the helicopter.
        Assert.Equal(6, GameManager.maxEnemy);
        // The runner is far off the first grid by now, on a tile laid where he went.
        Assert.InRange(HumanBase.activeHuman.transform.position.x - game.getCurrentTile().transform.position.x, -20, 20);
        Assert.True(game.spawnVehicles && game.spawnMines && !game.spawnHeli);
        Assert.NotNull(Object.FindObjectOfType<ExplodingVehicles>());

        Do("wait 15");
        // Level 4 caps enemies at 7 and adds missiles, the helicopter and Dracula.
        Assert.Equal(7, GameManager.maxEnemy);
        Assert.True(game.spawnMissiles && game.spawnHeli && game.spawnDracula);
        // Dracula comes once the crowd is within the cap: far ones are culled.
        foreach (EnemyBase enemy in game.enemies.ToList()) enemy.charTransform.position += new Vector3(0, 0, 100);
        // Every enemy is pushed 100 along z, so the cull removes them all and Dracula can appear
        // within 1.1 seconds.
        Do("wait 1.1");
        Assert.Contains(game.enemies, e => e.mainChar.name == "Dracula(Clone)");

        Do("wait 15");
        // The speed-up count stops at 4: a further 15 seconds leaves it at 4, and the round still
        // runs.
        Assert.Equal(4, game.speedUpCount);
        Assert.Equal(9, GameManager.maxEnemy);
        Assert.True(game.ingame);
        Do("wait 15");
        Assert.Equal(4, game.speedUpCount);

        // With god mode off, shown as "Pleb", the round ends within 30 seconds.
        Do("tap GameManager.toggleGodMode");
        Assert.Equal("Pleb", Text("GodMode"));
        Do("wait 30");
        Assert.False(game.ingame);
    }

    [Fact]
    public void FarDeepAndHighEnemiesAreCulled()
    {
        Launch();
        GameManager game = GameManager.instance;
        Vector3 player = HumanBase.activeHuman.transform.position;
        // The zombies at z 51, y -11 and y 31 are gone within 7.5 seconds, while the one at z 45
        // stays as the only enemy.
        EnemyMain far = game.addZombie(player + new Vector3(0, 0, 51), game.getEnemydata());
        EnemyMain deep = game.addZombie(player + new Vector3(0, -11, 20), game.getEnemydata());
        EnemyMain high = game.addZombie(player + new Vector3(0, 31, 20), game.getEnemydata());
        EnemyMain near = game.addZombie(player + new Vector3(0, 0, 45), game.getEnemydata());
        // Setting ingame without a start tap is enough for the cull to run.
        game.ingame = true;
        Do("wait 7.5");
        Assert.False(far || deep || high);
        Assert.Equal(new[] { near.enemyBase }, game.enemies);
    }

    [Theory]
    [InlineData(MapTheme.City, "sourceExplodingVehicleCity")]
    [InlineData(MapTheme.Farm, "sourceExplodingVehicleFarm")]
    [InlineData(MapTheme.Highway, "sourceExplodingVehicleForest")]
    [InlineData(MapTheme.MilitaryCity, "sourceExplodingVehicleDesert")]
    public void EachThemeGetsItsVehicles(MapTheme theme, string vehicles)
    {
        Launch();
        GameManager game = GameManager.instance;
        OpenWorldProceduralLevel level = Object.FindObjectOfType<OpenWorldProceduralLevel>();
        // Highway uses the forest vehicle set and MilitaryCity the desert one; init keeps the
        // theme set here and logs it as the last analytics event.
        level.currentTheme = theme;
        game.init();
        Assert.Same(Field<ExplodingVehicles[]>(game, vehicles), game.currentExplodingVehicle);
        Assert.Equal("LoadMap" + theme, Fabric.Answers.Answers.events.Last());
        Assert.Equal(theme, level.currentTheme);
    }

    [Fact]
    public void SeasonWeatherOverridesTheMapAndClearSkiesSometimesRain()
    {
        Launch();
        GameManager game = GameManager.instance;
        Material world = Field<Material[]>(game, "worldMapMaterials")[0];
        // At launch the active season brings snow and the Snow shader on the first world material.
        Assert.NotNull(Find("Snow"));
        Assert.Equal("Snow", world.shader.name);

        // With no season, init is repeated up to 40 times until both a rainy and a clear map have
        // come up.
        Main.instance.activeSeason = null;
        bool rained = false, clear = false;
        for (int i = 0; i < 40 && !(rained && clear); i++)
        {
            game.init();
            // One frame lets the spawned weather objects appear before they are looked up.
            Host.Frame();
            bool rain = Find("Rain") != null;
            // The rain effect always comes with its rain sound.
            Assert.Equal(rain, Find("Sfx rain") != null);
            rained |= rain;
            clear |= !rain;
        }
        Assert.True(rained && clear);
        // Without the season, snow is gone and the material is back on the Standard shader.
        Assert.Null(Find("Snow"));
        Assert.Equal("Standard", world.shader.name);
    }

    [Fact]
    public void LightComesFromTheFireworkTaskTheSeasonTheCharacterOrTheMap()
    {
        Launch();
        GameManager game = GameManager.instance;
        Light sun = Find("Sun").GetComponent<Light>();
        // The plain map lights the sun at 1; the vampire dims it to 0.3.
        Assert.Equal(1f, sun.intensity);
        Main.activeSkin = Character("vampire");
        game.init();
        Assert.Equal(0.3f, sun.intensity);

        var dusk = ScriptableObject.CreateInstance<PlayerLevelSetting>();
        dusk.SunIntensity = 0.6f;
        // A season level setting overrides the character, giving 0.6.
        Main.instance.activeSeason.levelSetting = dusk;
        game.init();
        Assert.Equal(0.6f, sun.intensity);

        // A firework task overrides the season with 0.3 and the night skybox.
        GameTaskManager.Instance.activeTask = new GameTask { spawnItem = SpawnItem.Firework };
        game.init();
        Assert.Equal(0.3f, sun.intensity);
        Assert.Equal("Skybox/Night", RenderSettings.skybox.name);
    }

    [Fact]
    public void DebugLevelUpStopsAtFiveAndTheDebugZombieJoins()
    {
        Launch();
        GameManager game = GameManager.instance;
        // Seven taps stop at a count of 5, and the label shows that count plus one.
        for (int i = 0; i < 7; i++) Do("tap GameManager.LevelUpSpeed");
        Assert.Equal(5, game.speedUpCount);
        Assert.Equal("Level 6", Text("LevelText"));
        Assert.False(game.spawnHeli);

        // The debug zombie does nothing until the tutorial is completed.
        Do("tap GameManager.addZombieDebug");
        Assert.Empty(game.enemies);
        GameData.tutorialCompleted = true;
        Do("tap GameManager.addZombieDebug");
        Assert.Single(game.enemies);
    }

    [Fact]
    public void DroppedCoinsLandAndPayWhenTheRunnerReachesThem()
    {
        Launch();
        GameManager game = GameManager.instance;
        Vector3 player = HumanBase.activeHuman.transform.position;
        // The coin 0.5 above the runner is picked up within a second for 1 coin; destroyed objects
        // compare as false.
        CoinHandler near = game.dropCoin(player + new Vector3(0, 0.5f, 0));
        // The coin dropped 10 ahead with an upward push lands at y 0 and is reached once the round
        // runs; coinEarned counts both coins.
        CoinHandler ahead = game.dropCoin(player + new Vector3(10, 3, 0), new Vector3(0, 2, 0));
        Do("wait 1");
        Assert.False(near);
        Assert.Equal(1, GameData.money);
        Assert.Equal(0, ahead.transform.position.y);
        Do("tap GameManager.StartGame", "wait 2");
        Assert.False(ahead);
        Assert.Equal(2, GameData.money);
        Assert.Equal(2, game.coinEarned);
    }

    [Fact]
    public void EffectsAndSoundsPlayUnderTheRoundAndGo()
    {
        Launch();
        GameManager game = GameManager.instance;
        // Effects and footsteps are parented under game.temp as its last child, at the position
        // given.
        GameObject effect = game.addEffect(game.sourceExplodeEffect, new Vector3(1, 2, 3), Quaternion.identity);
        Assert.Same(effect, game.temp.GetChild(game.temp.childCount - 1).gameObject);
        Assert.Equal(3, effect.transform.position.z);
        game.footStep(new Vector3(1, 0, 1), Quaternion.identity);
        Transform footStep = game.temp.GetChild(game.temp.childCount - 1);
        Assert.Equal("FootStep(Clone)", footStep.name);
        Assert.Equal(new Vector3(1, 0, 1), footStep.position);
        // The 3D sound plays at its position and is gone between 1 and 2.5 seconds.
        game.playSfx3D(AudioManager.instance.breakingNews, new Vector3(5, 0, 0));
        Do("wait 1");
        Assert.Equal(5, Find("Sfx breaking_news").transform.position.x);
        Do("wait 1.5");
        Assert.Null(Find("Sfx breaking_news"));

        // With sfx set on, later 2D sounds are created muted.
        AudioManager.instance.SetSfx(true);
        game.playSfx2D(AudioManager.instance.breakingNews);
        Assert.True(Find("Sfx breaking_news").GetComponent<AudioSource>().mute);
        // clearPuppets empties temp, but Unity destroys at the end of the frame, so one frame runs
        // before the count is checked.
        game.clearPuppets();
        Host.Frame();
        Assert.Equal(0, game.temp.childCount);
    }

    [Fact]
    public void RoundsAreRecordedWhenSharingIsOn()
    {
        Launch();
        // Turns on the record setting through the settings panel, then backs out twice.
        Do("tap UI.SettingsScreen.init", "tap UI.SettingsScreen.SettingsInit", "toggle recordVideo on", "back", "back");
        Assert.True(GameData.shareGameplayVideo);
        Do("tap GameManager.StartGame");
        // Recording runs from the round start until the death, and the player name sent with it is
        // "Runner".
        Assert.True(Everyplay.recording);
        HumanBase.activeHuman.Die();
        Assert.False(Everyplay.recording);
        Assert.Equal("Runner", Everyplay.metadata["playerName"]);
    }

    [Fact]
    public void SeasonDressesTheRunnerUnlessExcludedAndBringsItsTilesAndSkins()
    {
        Launch();
        // After 0.1 seconds the Christmas season has put a winter hat on the runner and the elf
        // skin on survivors.
        Do("wait 0.1");
        Assert.Equal(Season.Christmas, Main.instance.activeSeason.SeasonID);
        Assert.NotNull(Find("WinterHat(Clone)"));
        Assert.Same(Resources.Load<Material>("Seasonal/ElfSkin"), GameManager.instance.getSurvivorMaterial());

        // The vampire is kept out of the season dress, so the hat is gone after the inits below.
        Main.activeSkin = Character("vampire");
        var tiles = Enumerable.Range(0, 12).Select(i =>
        {
            // Twelve inits sample the tiles, which include both the field tile and some other.
            GameManager.instance.init();
            Host.Frame();
            return GameManager.instance.getCurrentTile().name;
        }).ToList();
        Assert.Null(Find("WinterHat(Clone)"));
        Assert.Contains("Field(Clone)", tiles);
        Assert.Contains(tiles, t => t != "Field(Clone)");
    }

    [Fact]
    public void SeasonHoldsFromItsStartToItsEndOverTheNewYear()
    {
        Launch();
        SeasonalDate season = Main.instance.activeSeason;
        // The span crosses the year end, from month 12 day 20 to month 1 day 10.
        season.StartDate = 20;
        season.StartMonth = 12;
        season.EndDate = 10;
        season.EndMonth = 1;
        var getSeason = typeof(Main).GetMethod("getSeason", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // getSeason is private, so it is called through reflection with each test date.
        System.Func<int, int, object> on = (month, day) => getSeason.Invoke(Main.instance, new object[] { new System.DateTime(2027, month, day) });
        // Both end days fall inside the season, and the days just outside it do not.
        Assert.Same(season, on(12, 20));
        Assert.Same(season, on(1, 10));
        Assert.Null(on(12, 19));
        Assert.Null(on(1, 11));
    }
}
