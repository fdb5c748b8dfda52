using UnityEngine;

/// <summary>
/// A car that charges forward and explodes at the player; it goes after lifeTime otherwise.
/// </summary>
public class ExplodingVehicles : MonoBehaviour
{
    [SerializeField] private float speed = 15f;
    [SerializeField] private float lifeTime = 6f;
    [SerializeField] private float explodeDistance = 2f;

    private bool charging;

    public void ActiveCharge()
    {
        charging = true;
    }

    private void Update()
    {
        if (!charging)
        {
            return;
        }
        transform.position += transform.forward * speed * Time.deltaTime;
        lifeTime -= Time.deltaTime;

        HumanBase human = HumanBase.activeHuman;
        if (human != null && (human.transform.position - transform.position).magnitude < explodeDistance)
        {
            GameManager.instance.addEffect(GameManager.instance.sourceExplodeEffect, transform.position);
            human.Die();
            Destroy(gameObject);
        }
        else if (lifeTime <= 0)
        {
            Destroy(gameObject);
        }
    }
}
