using UnityEngine;

public class GameFacade : MonoBehaviour
{
    private AchievementSystem mAchievementSystem;
    private CharacterSystem mCharacterSystem;
    private GameEventSystem mGameEventSystem;
    private UISystem mUISystem;

    /// <summary>
    /// Calls each subsystem in this fixed order; the fields must be assigned before Init.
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
