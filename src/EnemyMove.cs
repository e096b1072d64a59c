/*
 * Moves an enemy along the shared path points one at a time, shows its health on a child slider,
 * and removes it on death or at the path's end. Reaching the end reports failure to the game
 * manager. Any destruction decrements the spawner's living-enemy count, which lets the wave
 * coroutine advance.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyMove : MonoBehaviour
{
    public float speed = 10f;
    public float Hp = 150f;

    public GameObject dieEffectPre;

    private Transform[] targetPos = null;
    private Slider slider;

    private int index = 0;
    private float totalHp = 0;

    private void Start()
    {
        totalHp = Hp;
        slider = gameObject.GetComponentInChildren<Slider>();
        targetPos = PathPos.pathPos;
    }

    private void Update()
    {
        Move();
    }

    public void Damage(float damage)
    {
        Hp -= damage;
        // The slider shows the fraction of health left, e.g. 75 of 150 gives 0.5.
        slider.value = Hp/totalHp;
        if (Hp <= 0)
        {
            Die();
        }
    }

    private void Move()
    {
        // Once past the last point, the enemy stops moving.
        if (index > targetPos.Length-1)
        {
            return;
        }
        transform.Translate((targetPos[index].position - transform.position).normalized * speed * Time.deltaTime);
        // Within 0.2 units counts as reached, so the next frame heads for the following point.
        if ((targetPos[index].position - transform.position).magnitude < 0.2f)
        {
            index++;
        }

        if (index > targetPos.Length-1)
        {
            ReachEndPos();
        }
    }

    private void ReachEndPos()
    {
        Destroy(gameObject);
        GameManager.Instance.GameFail();
    }

    private void OnDestroy()
    {
        CreatEnemy.EnemyCount--;
    }

    private void Die()
    {
        GameObject boom = Instantiate(dieEffectPre, transform.position, transform.rotation);
        Destroy(gameObject);
        Destroy(boom, 1.5f);
    }
}
