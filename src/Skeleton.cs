using Data;
using UnityEngine;

/// <summary>
/// The body a character look is put on. With the season on, the season's extra parts are added
/// unless the character is excluded from them.
/// </summary>
public class Skeleton : MonoBehaviour
{
    public Animator animator;
    [System.NonSerialized] public HumanBaseData activeLookData;

    private GameObject[] extraParts = new GameObject[0];

    public void updateLooks(HumanBaseData data, bool seasonal)
    {
        activeLookData = data;
        for (int i = 0; i < extraParts.Length; i++)
        {
            Destroy(extraParts[i]);
        }

        SeasonalDate season = Main.instance.activeSeason;
        var parts = new System.Collections.Generic.List<GameObject>();
        if (seasonal && season != null)
        {
            for (int i = 0; i < season.CustomExtraParts.Length; i++)
            {
                if (!season.CustomExtraParts[i].IsExcluded(data.characterID))
                {
                    GameObject part = Instantiate(season.CustomExtraParts[i].CustomPart.Get());
                    part.transform.SetParent(transform, false);
                    parts.Add(part);
                }
            }
        }
        extraParts = parts.ToArray();
    }
}
