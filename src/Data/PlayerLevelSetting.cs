using UnityEngine;

namespace Data
{
    /// <summary>
    /// The lighting of a round.
    /// </summary>
    [CreateAssetMenu(menuName = "PlayerLevelSetting")]
    public class PlayerLevelSetting : ScriptableObject
    {
        public Quaternion SunRotation = Quaternion.identity;
        public Color SunColor = Color.white;
        public float SunIntensity = 1f;
        public float BounceIntensity = 1f;
        public Color BaseColor = Color.white;
        public float AmbientIntensity = 1f;
        public Material SkyBox;
    }
}
