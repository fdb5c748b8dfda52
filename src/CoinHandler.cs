using UnityEngine;

/// <summary>
/// A dropped coin: it flies, lands, and reaching the player adds to the money.
/// </summary>
public class CoinHandler : MonoBehaviour
{
    [SerializeField] private float pickupDistance = 1.5f;

    private Vector3 velocity;

    public void addVelocity(Vector3 add)
    {
        velocity += add;
    }

    private void Update()
    {
        velocity.y -= 9.8f * Time.deltaTime;
        Vector3 position = transform.position + velocity * Time.deltaTime;
        if (position.y <= 0)
        {
            position.y = 0;
            velocity = Vector3.zero;
        }
        transform.position = position;

        if (HumanBase.activeHuman != null && (HumanBase.activeHuman.transform.position - position).magnitude < pickupDistance)
        {
            GameManager.instance.addMoney();
            Destroy(gameObject);
        }
    }
}
