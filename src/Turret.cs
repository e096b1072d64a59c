/*
 * Aims and fires a turret at the first enemy that entered its trigger range. Enemies are added to
 * a list on trigger enter and removed on exit. Destroyed enemies remain as null entries and are
 * dropped one per frame when found at the front. A laser turret damages its target every frame
 * through a line renderer and an effect object. Other turrets spawn a bullet aimed at the target
 * whenever the timer reaches the attack rate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Turret : MonoBehaviour
{
    public GameObject bulletPrefab;
    public Transform firePos;

    public Transform head;

    // 攻速
    public float attackrate = 1f;
    private float timer;

    // 激光
    public LineRenderer line;
    public bool isLaser = false;
    public float laserrate = 60f;
    public GameObject LaserEffectPrefab;

    //动态容器
    private List<GameObject> enemies = new List<GameObject>();    
    void Start()
    {
        // Starting the timer full lets the first shot fire as soon as an enemy enters range.
        timer = attackrate;
    }

    void Update()
    {
        if (enemies.Count > 0 && enemies[0] != null)
        {
            Vector3 targetPos = enemies[0].transform.position; // 目标的位置,以目标为参考
            // Keeping the head's own height makes it turn only around the vertical axis.
            targetPos.y = head.position.y;
            // 让塔看向目标
            head.LookAt(targetPos);
        }

        if (isLaser) // 激光
        {
            if (enemies.Count > 0 ) // 有敌人
            {
                if (enemies[0] == null) // 有敌人但该敌人为空，将其移除
                {
                    enemies.RemoveAt(0);
                    return;
                }
                if (!line.enabled) // 关 激光效果没显示 -> 开
                {
                    line.enabled = true;              
                }
                LaserEffectPrefab.SetActive(true);
                line.SetPositions(new Vector3[] { firePos.position, enemies[0].transform.position }); // 设置位置
                // Damage scales with frame time, so laserrate is damage per second; e.g. 60 at
                // 0.02 s per frame deals 1.2.
                enemies[0].GetComponent<EnemyMove>().Damage(laserrate * Time.deltaTime);

                LaserEffectPrefab.transform.position = enemies[0].transform.position;
                Vector3 pos = transform.position;
                pos.y = enemies[0].transform.position.y;
                LaserEffectPrefab.transform.LookAt(pos);
            }
            else
            {
                line.enabled = false;
                LaserEffectPrefab.SetActive(false);
            }
        }
        else
        {
            if (enemies.Count > 0 && timer >= attackrate)
            {
                if (enemies[0] == null)
                {
                    enemies.RemoveAt(0);
                    return;
                }
                Attack();
            }
            // The timer keeps counting while idle, so an enemy that enters after a pause is shot
            // at once.
            timer += Time.deltaTime;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            enemies.Add(other.gameObject);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Enemy")
        {
            enemies.Remove(other.gameObject);
        }
    }

    private void Attack()
    {
        if (enemies[0] == null)
        {
            enemies.RemoveAt(0);
            return;
        }
        GameObject bulletObject = Instantiate(bulletPrefab, firePos.position,firePos.rotation);
        bulletObject.GetComponent<bullet>().SetTarget(enemies[0].transform);
        timer = 0;
    }
}
