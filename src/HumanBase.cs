using UnityEngine;

/// <summary>
/// The player: after StartRunning runs along GameInput.direction until a zombie or a vehicle gets
/// him.
/// </summary>
public class HumanBase : MonoBehaviour
{
    public static HumanBase activeHuman;

    public Transform cameraLockPuppet;
    [System.NonSerialized] public bool isChased;

    [SerializeField] private CharacterMain mainChar;
    [SerializeField] private Skeleton skeleton;
    [SerializeField] private float speed = 6f;

    private bool running;
    private bool dead;

    private void Start()
    {
        skeleton.updateLooks(Main.activeSkin, true);
    }

    public void StartRunning()
    {
        running = true;
    }

    private void Update()
    {
        if (running)
        {
            Vector3 direction = new Vector3(GameInput.direction.x, 0, GameInput.direction.y);
            transform.rotation = Quaternion.LookRotation(direction);
            transform.position += direction.normalized * speed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Caught: the round ends, once, unless God mode is on.
    /// </summary>
    public void Die()
    {
        if (dead || GameManager.GodMode)
        {
            return;
        }
        dead = true;
        running = false;
        GameManager.instance.playerDeadDispatch();
    }

    public void Destroy()
    {
        Destroy(mainChar.gameObject);
    }
}
