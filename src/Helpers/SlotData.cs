using UnityEngine;

namespace Helpers
{
    /// <summary>
    /// One in-house ad slot of the downloaded list.
    /// </summary>
    [System.Serializable]
    public class SlotData
    {
        public string slotid;
        public string imgurl;
        public string adurl;
        public bool active;

        [System.NonSerialized] public Sprite AdsImage;
    }
}
