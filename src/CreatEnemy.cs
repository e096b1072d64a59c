/*
 * Spawns enemies wave by wave at a spawn point from a coroutine, and keeps a shared static count
 * of living enemies that EnemyMove decrements when each enemy is destroyed. A wave ends only once
 * that count reaches zero. A pause follows before the next wave, and after the last wave the game
 * manager is told of victory.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CreatAttribute
{
    public GameObject Enemy = null;
    public int count = 0;
    public float interval = 0f;
}

public class CreatEnemy : MonoBehaviour
{
    public static int EnemyCount = 0;
    public float interval = 0.5f;
    public CreatAttribute[] creatAttributes;
    public Transform BronPos;

    private void Start()
    {
        StartCoroutine("creatEnemy");
    }

    public void Stop() // 游戏结束(游戏胜利)，协程停止产生怪物
    {
        StopCoroutine("creatEnemy");
    }

    System.Collections.IEnumerator creatEnemy()
    {
        foreach (CreatAttribute wave in creatAttributes)
        {
            for (int i = 0; i < wave.count; i++)
            {
                Instantiate(wave.Enemy, BronPos.position, Quaternion.identity);
                EnemyCount++;
                // There is no wait after the last enemy of a wave.
                if (i != wave.count - 1)
                {
                    yield return new WaitForSeconds(wave.interval);
                }
            }

            while (EnemyCount != 0)
            {
                yield return 0;
            }

            yield return new WaitForSeconds(interval);
        }
        GameManager.Instance.GameVictory();
        //管理类
    }
}
