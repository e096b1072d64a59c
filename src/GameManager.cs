/*
 * Shows the end-of-game panel with a win or loss text, stops enemy spawning, and loads scenes for
 * the restart and menu buttons. Other scripts reach it through the static Instance set in Awake.
 * The spawner is looked up on the same object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject GameOverUI;
    public Text EndText;

    private CreatEnemy creatEnemy;
    private static GameManager instance;
    public static GameManager Instance
    {
        get { return instance; }
    }

    private void Awake() // 单例
    {
        instance = this;
        creatEnemy = GetComponent<CreatEnemy>();
    }

    public void GameFail()
    {
        EndText.text = "失 败";
        GameOverUI.SetActive(true);
        creatEnemy.Stop();
    }

    public void GameVictory()
    {
        EndText.text = "胜 利";
        GameOverUI.SetActive(true);
        creatEnemy.Stop();
    }

    public void AgainButton() // 重新开始游戏
    {
        // Scene index 1 is the one the menu's play button also loads.
        SceneManager.LoadScene(1);
    }

    public void MenuButton() // 回到菜单
    {
        SceneManager.LoadScene(0);
    }
}
