/*
 * Handles building, upgrading and selling turrets on map tiles, with a money balance shown as
 * text. A left click not over UI raycasts onto the MapCube layer. An empty tile gets the selected
 * turret type if the player can afford it, while an occupied tile toggles a floating upgrade panel
 * above it. The panel's buttons act on the last clicked tile, and three toggle callbacks set the
 * selection. The file also declares turret data records and two level-based attribute strategies.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public enum TurretType
{
    LaserTurret,
    MissileTurret,
    StandardTurret
}

/// <summary>
/// Each turret type's prefabs and costs are set in the Inspector, and MapCube keeps a reference to
/// read the upgrade data.
/// </summary>
[System.Serializable]
public class TurretAttribute
{
    public GameObject Turret;
    public GameObject TurretUpgraded;
    public int cost;
    public int costUpgraded;
    public TurretType turretType;
}

public class TurretManager : MonoBehaviour
{
    public TurretAttribute laserTurret;
    public TurretAttribute missileTurret;
    public TurretAttribute standardTurret;

    public Text moneyText;
    public GameObject UpCanvas;
    public Button UpButton;

    private TurretAttribute selectTurret;

    private MapCube currentMapCube;

    private Animator moneyAnim;
    private Animator UpCanvasAnim;

    private int money = 1000;
    private void Awake()
    {
        // Called with no amount only to display the starting balance.
        ChangeMoney();
        moneyAnim = moneyText.GetComponent<Animator>();
        UpCanvasAnim = UpCanvas.GetComponent<Animator>();
    }

    private void ChangeMoney(int value = 0)
    {
        money += value;
        moneyText.text = "$" + money;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, LayerMask.GetMask("MapCube")))
            {
                MapCube hitCube = hit.collider.gameObject.GetComponent<MapCube>();

                if (hitCube.Turret == null) // 没有建造
                {
                    // selectTurret is set only by the toggle callbacks, so one of them must have
                    // fired before a build click.
                    if (money >= selectTurret.cost)
                    {
                        ChangeMoney(-selectTurret.cost);
                        hitCube.BuildTurret(selectTurret);
                    }
                    else
                    {
                        moneyAnim.SetTrigger("NoMonemy");
                    }
                }
                else // 已经建造 升级、出售
                {
                    // Clicking the same tile again while the panel is shown hides it with an
                    // animation. Any other case moves the panel to the clicked tile.
                    if (hitCube == currentMapCube && UpCanvas.activeInHierarchy)
                    {
                        HideUpUI();
                    }
                    else
                    {
                        ShowUpUI(hitCube.transform.position, hitCube.isUp);
                    }
                    currentMapCube = hitCube;
                }
            }
        }
    }

    public void OnSelectLaserTurret(bool isOn) // 选择类型
    {
        if (isOn)
        {
            selectTurret = laserTurret;
        }
    }
    public void OnSelectMissileTurret(bool isOn)
    {
        if (isOn)
        {
            selectTurret = missileTurret;
        }
    }
    public void OnSelectStandardTurret(bool isOn)
    {
        if (isOn)
        {
            selectTurret = standardTurret;
        }
    }

    public void OnUpTurret()
    {
        // isUp is not checked here; ShowUpUI disables the upgrade button for turrets that are
        // already upgraded.
        if (money >= currentMapCube.turretData.costUpgraded)
        {
            ChangeMoney(-currentMapCube.turretData.costUpgraded);
            currentMapCube.UpTurret();
        }
        else
        {
            moneyAnim.SetTrigger("NoMonemy");
        }
        UpCanvas.SetActive(false);
    }

    public void OnRemoveTurret()
    {
        // Removing the turret leaves the balance unchanged.
        currentMapCube.DestroyTurret();
        UpCanvas.SetActive(false);
    }
    private void ShowUpUI(Vector3 pos, bool isUp = false)
    {
        // Deactivating and then reactivating the panel resets its Animator to its starting state
        // as it moves between tiles.
        UpCanvas.SetActive(false);
        UpCanvas.transform.position = pos + new Vector3(0, 4, 0);
        UpButton.interactable = !isUp;
        UpCanvas.SetActive(true);
    }

    private void HideUpUI()
    {
        // This only fires the Hide animation trigger; it does not deactivate the panel itself.
        UpCanvasAnim.SetTrigger("Hide");
    }
}

/// <summary>
/// Extra stats grow linearly with level and are zero at level 1; e.g. level 3 gives 20 HP and 4
/// attack.
/// </summary>
public class SoldierAttributeStrategy : IAttributeStrategy
{
    public int GetExtraHPValue(int lv)
    {
        return (lv-1) * 10;
    }

    public int GetExtraAttackValue(int lv)
    {
        return (lv - 1) * 2;
    }
}

/// <summary>
/// Enemies gain more per level: level 3 gives 30 HP and 6 attack.
/// </summary>
public class EnemyAttributeStrategy : IAttributeStrategy
{
    public int GetExtraHPValue(int lv)
    {
        return (lv - 1) * 15;
    }

    public int GetExtraAttackValue(int lv)
    {
        return (lv - 1) * 3;
    }
}
public interface IAttributeStrategy
{
    int GetExtraHPValue(int lv);
    int GetExtraAttackValue(int lv);
}
