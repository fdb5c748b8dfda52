using UnityEngine;

namespace Data
{
    /// <summary>
    /// A reference by Resources path; the asset is loaded on Get.
    /// </summary>
    public class ResourceReference<T> where T : Object
    {
        [SerializeField] private string path;

        public T Get()
        {
            return Resources.Load<T>(path);
        }
    }

    [System.Serializable] public class ResourceAudioClip : ResourceReference<AudioClip> { }
    [System.Serializable] public class ResourceSprite : ResourceReference<Sprite> { }
    [System.Serializable] public class ResourceMaterial : ResourceReference<Material> { }
    [System.Serializable] public class ResourceHumanBaseExtra : ResourceReference<GameObject> { }
}
