/*
 * Previews one randomly chosen locked character, other than the active skin, on a sample skeleton
 * under an orthographic camera, and lets the player pick it. init sets the camera, lighting and
 * back button, and creates the skeleton only once. It then picks a character, shows the buttons
 * and sets the preview animation a second later. Picking stores the skin as both the active and
 * the sample skin and starts the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class SampleBundle : MenuBase
{
    [SerializeField] private Transform cameraAnchor;
    [SerializeField] private Transform playerHolder;

    private Skeleton sampleSkeleton;
    [SerializeField] private PanelAnimatorMovement[] buttons;

    private HumanBaseData suggestedSkin;

    private bool needInit = true;
    
    public override void init()
    {
        Main.BackButtonHandler = Main.instance.initGame;

        GameCamera.instance.transform.position = cameraAnchor.position;
        GameCamera.instance.transform.rotation = cameraAnchor.rotation;
        GameCamera.instance.cam.orthographicSize = 4f;
        GameCamera.instance.cam.orthographic = true;

        GameCamera.instance.UpdateSky(cameraAnchor.position);

        RenderSettings.ambientLight = Color.black;

        Data.GameData.muteSampleBundle = 5;

        GameCamera.instance.SetupCameraEffect(CameraEffect.None);

        base.init();

        if (needInit)
        {
            sampleSkeleton = Instantiate(Main.instance.skeletonBase);
            sampleSkeleton.transform.SetParent(playerHolder, false);
            sampleSkeleton.transform.localPosition = Vector3.zero;

            needInit = false;
        }

        List<HumanBaseData> tinyCharsOptions = new List<HumanBaseData>();

        for (int i = 0; i < Main.instance.allCharacters.Length; i++)
        {
            HumanBaseData data = Main.instance.allCharacters[i];

            // Candidates are characters that are still locked and are not the one currently worn.
            if (!data.Unlocked && Main.activeSkin.characterID != data.characterID)
            {
                tinyCharsOptions.Add(data);
            }
        }

        // With no candidate the screen is skipped and the game starts directly.
        if (tinyCharsOptions.Count == 0)
        {
            Main.instance.initGame();
            return;
        }

        // Integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can be
        // picked.
        suggestedSkin = tinyCharsOptions[Random.Range(0, tinyCharsOptions.Count)];

        ApplySkin(sampleSkeleton, suggestedSkin);

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].init();
        }

        // UpdateAnims is called by name after one second, so renaming that method stops the call.
        Invoke("UpdateAnims", 1.0f);
    }

    private void ApplySkin(Skeleton skeleton, HumanBaseData skin)
    {
        skeleton.updateLooks(skin, false);
        skeleton.animator.applyRootMotion = skin.idleUseRootMotion;
    }

    void UpdateAnims()
    {
        sampleSkeleton.animator.SetInteger("Animation_int", (int)sampleSkeleton.activeLookData.charSelectedAnim);
    }

    public void pickChar1()
    {
        Data.GameData.sampleBundleTriesLeft = 5;
        Main.activeSkin = Main.sampleBundleSkin = suggestedSkin;

        Main.instance.initGame();
    }

    /// <summary>
    /// All three pick buttons give the same result.
    /// </summary>
    public void pickChar2()
    {
        pickChar1();
    }

    public void pickChar3()
    {
        pickChar1();
    }
}
