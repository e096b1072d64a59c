/*
 * Represents one buildable map tile. It instantiates a turret and a build effect at its own
 * position, swaps the turret for its upgraded prefab once, removes the turret on demand, and tints
 * itself red on hover when empty. TurretManager decides when to call these methods and handles the
 * money, and the stored turretData supplies the upgrade prefab.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapCube : MonoBehaviour
{
    [HideInInspector]
    public GameObject Turret;
    [HideInInspector]
    public bool isUp;
    [HideInInspector]
    public TurretAttribute turretData;
    public GameObject buildEffect;
    private MeshRenderer meshRenderer;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void BuildTurret(TurretAttribute turret)
    {
        turretData = turret;
        isUp = false;

        Turret = Instantiate(turret.Turret, transform.position, Quaternion.identity);
        GameObject effect = Instantiate(buildEffect, transform.position, buildEffect.transform.rotation);
        Destroy(effect, 1f);
    }

    public void UpTurret()
    {
        // A turret upgrades at most once, and later calls do nothing.
        if (isUp)
        {
            return;
        }
        Destroy(Turret);
        isUp = true;
        Turret = Instantiate(turretData.TurretUpgraded, transform.position, Quaternion.identity);
        GameObject effect = Instantiate(buildEffect, transform.position, buildEffect.transform.rotation);
        Destroy(effect, 1f);
    }

    public void DestroyTurret()
    {
        Destroy(Turret);
        GameObject effect = Instantiate(buildEffect, transform.position, buildEffect.transform.rotation);
        Destroy(effect, 1f);
        isUp = false;
        Turret = null;
        turretData = null;

    }

    private void OnMouseEnter()
    {
        // Highlighting is skipped when the pointer is over UI, so hovering over a menu above a
        // tile does not tint it.
        if (Turret == null && !EventSystem.current.IsPointerOverGameObject())
        {
            meshRenderer.material.color = Color.red;
        }
    }

    private void OnMouseExit()
    {
        // Resetting to white unconditionally also undoes any red tint.
        meshRenderer.material.color = Color.white;
    }
}
