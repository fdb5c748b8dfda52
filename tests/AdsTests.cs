using System;
using System.IO;
using System.Linq;
using Data;
using Helpers;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    [Fact]
    public void AdsAreDownloadedCachedAndRotatedWithoutTheFallback()
    {
        Launch();
        Do("wait 0.5");
        AVInhouseAds ads = UnityEngine.Object.FindObjectOfType<AVInhouseAds>();
        Assert.True(ads.AdsReady);
        Assert.Equal(new[] { "zombie_racer", "block_farm", "zombie_racer" }, Enumerable.Range(0, 3).Select(i => ads.GetAdsSlot().slotid).ToArray());
        Assert.Equal(new[] { "block_farm.png", "fallback_studio.png", "zombie_racer.png" },
            Directory.GetFiles(Application.persistentDataPath, "*.png").Select(Path.GetFileName).OrderBy(n => n));
        Assert.True(GameData.timeRefreshHouseads > DateTime.UtcNow.AddDays(6));
        Do("quit");

        // Within the week the next launch reads the cache and goes on with the rotation.
        Relaunch();
        ads = UnityEngine.Object.FindObjectOfType<AVInhouseAds>();
        Assert.True(ads.AdsReady);
        Assert.Equal("block_farm", ads.GetAdsSlot().slotid);
    }

    [Fact]
    public void CacheSkipsUnsafeIdsClampsTheQueueFallsBackAndRefetchesAMissingImage()
    {
        Launch();
        byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "adserver", "block_farm.png"));
        foreach (string id in new[] { "a", "c", "../outside", "fallback_b" }) File.WriteAllBytes(Path.Combine(Application.persistentDataPath, id + ".png"), png);
        GameData.AvHouseData = "{\"slots\":[" + string.Join(",", new[] { "a", "../outside", "fallback_b", "c", "missing", "z" }
            .Select(id => "{\"slotid\":\"" + id + "\",\"adurl\":\"x\",\"active\":true}")) + "]}";
        GameData.timeRefreshHouseads = DateTime.UtcNow.AddDays(1);
        AVInhouseAds ads = Scenes.Set(new GameObject("Ads").AddComponent<AVInhouseAds>(),
            "fallbackAdsAndroid", new SlotData { slotid = "built_in" }, "androidURL", InhouseAdServer.Start() + "slots.json");
        Assert.Equal("built_in", ads.GetAdsSlot().slotid);

        ads.Init();
        GameData.AvHouseAdsQueue = 7;
        Assert.Equal(new[] { "a", "c", "a" }, Enumerable.Range(0, 3).Select(i => ads.GetAdsSlot().slotid).ToArray());
        ads.AdsReady = false;
        Assert.Equal("fallback_b", ads.GetAdsSlot().slotid);

        Do("wait 0.5");
        Assert.Contains("zombie_racer", GameData.AvHouseData);
        Assert.Equal(new[] { "block_farm", "zombie_racer" }, new[] { ads.GetAdsSlot().slotid, ads.GetAdsSlot().slotid }.OrderBy(n => n));
    }
}
