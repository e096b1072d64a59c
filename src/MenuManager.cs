/*
 * Menu buttons: play loads scene index 1 and exit quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public void PlayBuuton() // 进入游戏
    {
        SceneManager.LoadScene(1);
    }

    public void ExitButton() // 退出游戏
    {
        Application.Quit();
    }

}
