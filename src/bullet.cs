/*
 * Homes a projectile on its target each frame, damages the first Enemy-tagged collider it touches,
 * spawns a short-lived hit effect and destroys itself. Turret sets the target right after
 * instantiating it.
 */
using UnityEngine;

public class bullet : MonoBehaviour
{
    public int hurt = 50;
    public int speed = 50;

    public GameObject boomEffectPre = null;
    private Transform targetPos = null;

    void Start()
    {
        
    }

    void Update()
    {
        // A destroyed target compares equal to null in Unity, so the bullet removes itself instead
        // of flying on.
        if (targetPos == null)
        {
            Destroy(gameObject);
            return;
        }

        transform.LookAt(targetPos);
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    public void SetTarget(Transform targetPos)
    {
        this.targetPos = targetPos;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            other.GetComponent<EnemyMove>().Damage(hurt);
            GameObject boom = Instantiate(boomEffectPre, transform.position, transform.rotation);
            Destroy(boom, 1f);
            Destroy(gameObject);
        }
    }
}
