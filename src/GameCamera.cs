using UnityEngine;

public enum CameraEffect
{
    None
}

/// <summary>
/// The round's camera: during a round it follows the active human's camera lock point from its
/// round view.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public static GameCamera instance;

    public Camera cam;
    [SerializeField] private Transform sky;
    [SerializeField] private Vector3 followOffset = new Vector3(0, 14, -10);

    private Quaternion roundRotation;
    private CameraEffect activeEffect;

    private void Awake()
    {
        instance = this;
        roundRotation = transform.rotation;
    }

    public void UpdateSky(Vector3 position)
    {
        sky.position = position;
    }

    public void UpdateSky(Material skyBox)
    {
        RenderSettings.skybox = skyBox;
    }

    public void SetupCameraEffect(CameraEffect effect)
    {
        activeEffect = effect;
    }

    private void LateUpdate()
    {
        if (!cam.orthographic && HumanBase.activeHuman != null)
        {
            transform.position = HumanBase.activeHuman.cameraLockPuppet.position + followOffset;
            transform.rotation = roundRotation;
            UpdateSky(transform.position);
        }
    }
}
