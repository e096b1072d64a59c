/*
 * Groups four subsystem objects behind one component. Each subsystem's Init has an empty body, so
 * calling the facade's Init has no visible effect.
 */
using UnityEngine;

public class GameFacade : MonoBehaviour
{
    /// <summary>
    /// The subsystems are built when the component is created, so they exist before Init is called.
    /// </summary>
    private AchievementSystem mAchievementSystem = new AchievementSystem();
    private CharacterSystem mCharacterSystem = new CharacterSystem();
    private GameEventSystem mGameEventSystem = new GameEventSystem();
    private UISystem mUISystem = new UISystem();

    /// <summary>
    /// Calls each subsystem, created with the facade, in this fixed order.
    /// </summary>
    public void Init()
    {
        mAchievementSystem.Init();
        mCharacterSystem.Init();
        mGameEventSystem.Init();
        mUISystem.Init();
    }
}

public class AchievementSystem
{
    public void Init()
    {

    }
}
public class CharacterSystem
{
    public void Init()
    {

    }
}
public class GameEventSystem
{
    public void Init()
    {

    }
}
public class UISystem
{
    public void Init()
    {

    }
}
