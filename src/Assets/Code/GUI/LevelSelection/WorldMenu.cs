/*
 * Builds the world-selection strip from the WorldSelectionButton children of a grid, refreshes
 * them in Setup, and animates the chosen button when a world is entered or left. Awake gathers the
 * buttons. Setup lays out the grid and, once a scroll position has been stored, scrolls to the
 * requested world. EnterWorld and ExitWorld start iTween scale tweens whose completion callbacks
 * report back to the LevelSelection singleton. The static panel position is saved on disable and
 * on entering a world, and is shared by all instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMenu : MonoBehaviour 
{
    [SerializeField] private UIGrid m_grid = null;
    [SerializeField] private List<WorldSelectionButton> m_worldObject = new List<WorldSelectionButton>();
    /// <summary>
    /// Static, so the stored position outlives this component; Setup scrolls only when it is
    /// non-zero.
    /// </summary>
    private static Vector3 m_worldPanelPosition;

    public int CurrentWorldFocus
    {
        get
        {
            // Maps the child that UICenterOnChild currently centers back to its button by matching
            // GameObject names.
            return m_worldObject.Find(world => world.name == m_grid.GetComponent<UICenterOnChild>().centeredObject.name).WorldNumber;
        }
    }

    private void Awake()
    {
        // Only children carrying a WorldSelectionButton are kept, in child order, which is the
        // order Setup's index-based scrolling relies on.
        for (int i = 0; i < m_grid.transform.childCount; i++)
        {
            WorldSelectionButton wsb = m_grid.transform.GetChild(i).GetComponent<WorldSelectionButton>();
            if (wsb)
            {
                m_worldObject.Add(wsb);
            }
        }
    }

    private void OnDisable()
    {
        m_worldPanelPosition = m_grid.transform.localPosition;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            m_grid.GetComponent<UICenterOnChild>().CenterOn(m_worldObject[1].transform);
        }
    }

    public void Setup(int currentWorld = 1)
    {
        foreach (WorldSelectionButton wsb in m_worldObject)
        {
            wsb.Setup();
        }

        m_grid.Reposition();

        // A zero vector means no position has been stored yet, so the grid stays where Reposition
        // left it.
        if (m_worldPanelPosition.magnitude != 0)
        {
            int index = m_worldObject.FindIndex(world => world.WorldNumber == currentWorld);
            // Moves the view 960 units left per list position; a world found at index 2 shifts it
            // by 1920 units.
            m_grid.GetComponent<UIScrollView>().MoveRelative(-Vector3.right * 960 * index);
        }
    }

    public void EnterWorld(int world)
    {
        m_worldPanelPosition = m_grid.transform.localPosition;

        WorldSelectionButton worldObj = m_worldObject.Find(wObj => wObj.WorldNumber == world);
        // Disabling the collider stops further presses on the button while it scales up.
        worldObj.collider.enabled = false;

        Hashtable ht = new Hashtable();
        ht.Add("time", 0.4f);
        ht.Add("scale", Vector3.one * 10);
        ht.Add("easetype", iTween.EaseType.easeOutSine);
        ht.Add("ignoretimescale", true);
        ht.Add("oncompletetarget", gameObject);
        // iTween calls the method by this name on the menu's own GameObject, passing the world
        // number from oncompleteparams.
        ht.Add("oncomplete", "EnterWorldCompleted");
        ht.Add("oncompleteparams", world);
        iTween.ScaleTo(worldObj.gameObject, ht);

        // Reuses the table for the decoration child, which shrinks to zero with the same timing;
        // removing the callback keys means LevelSelection is notified only once.
        ht["scale"] = Vector3.zero;
        ht.Remove("oncomplete");
        ht.Remove("oncompletetarget");
        iTween.ScaleTo(worldObj.transform.FindChild("CostumeDecoration").gameObject, ht);
    }

    public void ExitWorld(int world)
    {
        WorldSelectionButton worldObj = m_worldObject.Find(wObj => wObj.WorldNumber == world);
        worldObj.collider.enabled = true;

        Hashtable ht = new Hashtable();
        ht.Add("time", 0.4f);
        ht.Add("scale", Vector3.one);
        ht.Add("easetype", iTween.EaseType.easeOutSine);
        ht.Add("ignoretimescale", true);
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncomplete", "ExitWorldCompleted");
        iTween.ScaleTo(worldObj.gameObject, ht);

        // The decoration returns to full size alongside the button, again without a second
        // completion callback.
        ht["scale"] = Vector3.one;
        ht.Remove("oncomplete");
        ht.Remove("oncompletetarget");
        iTween.ScaleTo(worldObj.transform.FindChild("CostumeDecoration").gameObject, ht);
    }

    private void EnterWorldCompleted(int world)
    {
        LevelSelection.Instance.EnterWorldCompleted(world);
    }

    private void ExitWorldCompleted()
    {
        LevelSelection.Instance.ExitWorldCompleted();
    }

    public Color CurrentWorldColor(int world)
    {
        WorldSelectionButton worldObj = m_worldObject.Find(wObj => wObj.WorldNumber == world);
        return worldObj.GetComponent<UI2DSprite>().color;
    }
}
