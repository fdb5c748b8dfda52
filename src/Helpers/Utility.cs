using Data;
using UnityEngine;

namespace Helpers
{
    public static class Utility
    {
        public static Quaternion RandomRotationY()
        {
            return Quaternion.Euler(0, Random.Range(0f, 360f), 0);
        }

        /// <summary>
        /// An offset on the ground, 30 to 40 units from the player in any direction, out of view.
        /// </summary>
        public static Vector3 GetRandomPointOutsideCamera()
        {
            Vector3 direction = Random.onUnitSphere;
            direction.y = 0;
            return direction.normalized * Random.Range(30f, 40f);
        }

        public static bool CheckInternetConnection()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void UpdateQualitySetting()
        {
            QualitySettings.SetQualityLevel(GameData.bestGraphics ? 2 : 0);
        }
    }
}
