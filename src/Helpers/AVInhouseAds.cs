/*
 * Supplies in-house ad slots, each with an image, in round-robin order. Init downloads the slot
 * list when online and the refresh time has passed, and otherwise rebuilds it from the saved JSON
 * and PNG images, downloading anyway when saved data or images are missing. A download keeps
 * active slots whose image loads (except one excluded ad url) and holds a slot whose id contains
 * "fallback" apart. It then saves the JSON and images and sets the next refresh seven days ahead.
 * GetAdsSlot hands out the next ready slot, or the fallback until any are ready.
 */
using System.Collections;
using System.IO;
using Data;
using UnityEngine;

namespace Helpers
{
    /// <summary>
    /// The JSON root has to be an object with a slots array for JsonUtility to fill this.
    /// </summary>
    [System.Serializable]
    class AdvertsData
    {
        public SlotData[] slots;
    }

    public class AVInhouseAds : MonoBehaviour
    {
        [SerializeField]
        string androidURL;
        [SerializeField]
        string iosURL;
        [SerializeField]
        SlotData fallbackAdsAndroid;
        [SerializeField]
        SlotData fallbackAdsIos;

        /// <summary>
        /// Set from a slot whose id contains "fallback", ignoring case. While it is null, the
        /// Android inspector slot is used.
        /// </summary>
        SlotData fallbackAds;
        /// <summary>
        /// Non-fallback slots with loaded images, served in order by GetAdsSlot.
        /// </summary>
        SlotData[] validSlotDatas;

        /// <summary>
        /// True only when at least one non-fallback slot has loaded, which is the only case in
        /// which GetAdsSlot indexes validSlotDatas.
        /// </summary>
        public bool AdsReady = false;

        /// <summary>
        /// Compares UTC ticks with the stored refresh time, so a download happens at most once per
        /// refresh period unless the saved data turns out incomplete.
        /// </summary>
        public void Init()
        {
            if (GameSettings.haveInternetConnection && System.DateTime.UtcNow.Ticks > GameData.timeRefreshHouseads.Ticks)
            {
                StartCoroutine(LoadAdsData());
            }
            else
            {
                LoadAdsDataLocal();
            }
        }

        /// <summary>
        /// Ga pake manggil setiap frame.
        /// </summary>
        /// <returns></returns>
        public SlotData GetAdsSlot()
        {
            if (AdsReady)
            {
                // An out-of-range saved index, for example after the slot list shrinks, is reset
                // to 0, then the index advances modulo the count: with 3 slots, successive calls
                // return slots 0, 1, 2, 0.
                if (GameData.AvHouseAdsQueue >= validSlotDatas.Length || GameData.AvHouseAdsQueue < 0) // check for reset or data modification
                {
                    GameData.AvHouseAdsQueue = 0;
                }
                SlotData activeSlotData = validSlotDatas[GameData.AvHouseAdsQueue];
                GameData.AvHouseAdsQueue = (GameData.AvHouseAdsQueue + 1) % validSlotDatas.Length;

                return activeSlotData;
            }

            return GetFallbackAds();

        }

        /// <summary>
        /// Prefers the downloaded fallback slot and otherwise returns the Android inspector
        /// default.
        /// </summary>
        SlotData GetFallbackAds()
        {
            if (fallbackAds == null)
            {
                return fallbackAdsAndroid;
            }

            return fallbackAds;
        }

        /// <summary>
        /// Load Ads data from previously saved file on disk
        /// </summary>
        void LoadAdsDataLocal()
        {
            // An image that fails to decode or a missing saved file marks the data as not ready,
            // which triggers a fresh download. A missing file also stops the scan, keeping only
            // the slots read so far.
            bool adsUnReady = false;
            string dataserial = GameData.AvHouseData;
            // since unity doesn't support deserialize array at root
            // wrap it
            AdvertsData adata = JsonUtility.FromJson<AdvertsData>(dataserial);
            if (adata != null && adata.slots != null)
            {
                System.Collections.Generic.List<SlotData> fitSlot = new System.Collections.Generic.List<SlotData>();
                for (int i = 0; i < adata.slots.Length; ++i)
                {
                    SlotData sd = adata.slots[i];

                    if (sd.active == false || sd.adurl == "com.torriro.blockyzombies")
                        continue;

                    // Ids that resolve outside the persistent data folder yield null, and the slot
                    // is skipped.
                    string imagePath = GetImagePath(sd.slotid);
                    if (imagePath == null)
                        continue;
                    if (File.Exists(imagePath))
                    {
                        byte[] bytes = File.ReadAllBytes(imagePath);
                        if (bytes != null && bytes.Length > 0)
                        {
                            Texture2D texx = new Texture2D(2, 2);
                            if (texx.LoadImage(bytes))
                            {
                                sd.AdsImage = Sprite.Create(texx, new Rect(0, 0, texx.width, texx.height), Vector2.one * 0.5f, 100f);
                                if (sd.slotid.ToLower().Contains("fallback"))
                                {
                                    fallbackAds = sd;
                                }
                                else
                                {
                                    fitSlot.Add(sd);
                                }
                            }
                            else
                            {
                                adsUnReady = true;
                            }
                        }
                        else
                        {
                            adsUnReady = true;
                        }
                    }
                    else
                    {
                        adsUnReady = true;
                        break;
                    }
                }
                validSlotDatas = fitSlot.ToArray();
                AdsReady = validSlotDatas.Length > 0;
            }
            else
            {
                adsUnReady = true;
            }

            if (adsUnReady)
            {
                StartCoroutine(LoadAdsData());
            }
        }

        IEnumerator LoadAdsData()
        {
            WWW www = new WWW(InhouseAdsURL());
            yield return www;
            AdvertsData adatax = JsonUtility.FromJson<AdvertsData>(www.text);
            if (adatax != null && adatax.slots != null)
            {
                // The raw reply is cached only when it parses with a slots array, so a bad reply
                // leaves the previous data in place.
                GameData.AvHouseData = www.text;
                System.Collections.Generic.List<SlotData> fitSlot = new System.Collections.Generic.List<SlotData>();
                for (int i = 0; i < adatax.slots.Length; ++i)
                {
                    SlotData sd = adatax.slots[i];
                    if (sd.active == false || sd.adurl == "com.torriro.blockyzombies")
                        continue;

                    // Images load one after another, and a slot whose image did not load is left
                    // out.
                    yield return StartCoroutine(LoadImage(sd));
                    if (sd.AdsImage)
                    {
                        if (sd.slotid.ToLower().Contains("fallback"))
                        {
                            fallbackAds = sd;
                        }
                        else
                        {
                            fitSlot.Add(sd);
                        }
                    }
                }
                validSlotDatas = fitSlot.ToArray();
                AdsReady = validSlotDatas.Length > 0;

                // Until this time passes, Init reads the cached copy instead of downloading.
                GameData.timeRefreshHouseads = System.DateTime.UtcNow.AddDays(7);

                // The fallback is appended only to the save list, after validSlotDatas was built,
                // so its image is written to disk without entering the rotation.
                if (fallbackAds != null)
                {
                    fitSlot.Add(fallbackAds);
                }
                // saving stage
                for (int i = 0; i < fitSlot.Count; ++i)
                {
                    SlotData sd = fitSlot[i];
                    byte[] bytes = sd.AdsImage.texture.EncodeToPNG();
                    string path = GetImagePath(sd.slotid);
                    if (path == null)
                        continue;
                    File.WriteAllBytes(path, bytes);
                }
            }
            else
            {
                Debug.LogError("Loading ads failed");
            }
        }

        /// <summary>
        /// Resolves slotid plus ".png" under the persistent data folder and returns null unless the
        /// full path still starts with that folder and a separator. "a" maps to the folder's a.png,
        /// while "../x" or an absolute path returns null.
        /// </summary>
        string GetImagePath(string slotid)
        {
            string basePath = Path.GetFullPath(Application.persistentDataPath);
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(basePath, slotid + ".png"));
            return path.StartsWith(prefix, System.StringComparison.Ordinal) ? path : null;
        }

        IEnumerator LoadImage(SlotData slot)
        {
            // A failed request, or a reply that is not an image, leaves AdsImage unset, and the
            // caller then drops the slot.
            WWW www = new WWW(slot.imgurl);
            yield return www;
            Texture2D texx = new Texture2D(2, 2);
            if (string.IsNullOrEmpty(www.error) && texx.LoadImage(www.bytes))
            {
                slot.AdsImage = Sprite.Create(texx, new Rect(0, 0, texx.width, texx.height), Vector2.one * 0.5f, 100f);
            }
        }


        /// <summary>
        /// Android by default
        /// </summary>
        /// <returns></returns>
        string InhouseAdsURL()
        {

            return androidURL;
        }
    }
}
