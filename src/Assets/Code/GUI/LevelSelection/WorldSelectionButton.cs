/*
 * Shows one world's entry on the level-selection screen and decides whether it is locked from the
 * player's total collected hearts. Each world after the first needs 20 more hearts in total,
 * unless a global flag opens every level. Unlocked worlds show their name and heart counts. Press,
 * release and drag input is forwarded to the LevelSelection singleton.
 */
using UnityEngine;

public class WorldSelectionButton : MonoBehaviour 
{
    [SerializeField] protected int m_worldNumber = 0;
    [SerializeField] protected UILabel m_nameLabel = null;
    [SerializeField] protected UILabel m_collectedHeartsLabel = null;
    [SerializeField] protected UILabel m_totalHeartsLabel = null;
    [SerializeField] protected UI2DSprite m_decoration = null;
    [SerializeField] private Sprite m_decorationLocked = null;
    [SerializeField] private UILabel m_heartsToUnlockLabel = null;

    protected bool m_locked;
    public int WorldNumber { get { return m_worldNumber; } }

    public virtual void Setup()
    {
        // World 3 needs 40 hearts; with 25 collected it locks.
        if (DataLoader.Instance.GetCollectedHeartsTotal() < (m_worldNumber - 1) * 20 &&
            !Globals.s_openAllLevels)
        {
            LockWorld();            
        }
        else
        {
            int nOfLevelsOnWorld = Globals.Levels.FindAll(ld => ld.worldId == m_worldNumber).Count;
            m_nameLabel.text = LocalizationManager.Instance.GetLocalizedText("UI_LEVELSELECTION_WORLD") + " " + m_worldNumber.ToString();
            m_collectedHeartsLabel.text = DataLoader.Instance.GetCollectedHeartsForWorld(m_worldNumber).ToString();
            // Three hearts per level, so a world with 8 levels shows "/24".
            m_totalHeartsLabel.text = "/" + (nOfLevelsOnWorld * 3).ToString();
            gameObject.SetActive(true);
        }
    }

    private void LockWorld()
    {
        GetComponent<UI2DSprite>().color = new Color(0.64f, 0.64f, 0.64f);        
        m_decoration.sprite2D = m_decorationLocked;
        m_nameLabel.gameObject.SetActive(false);
        m_collectedHeartsLabel.gameObject.SetActive(false);
        m_totalHeartsLabel.gameObject.SetActive(false);
        // Shows the hearts still missing; world 3 with 25 collected shows 15.
        m_heartsToUnlockLabel.text = ((m_worldNumber - 1) * 20 - DataLoader.Instance.GetCollectedHeartsTotal()).ToString();
        m_heartsToUnlockLabel.gameObject.SetActive(true);
        m_locked = true;
    }

    protected virtual void OnPress(bool pressed)
    {
        // Locked buttons ignore press and release, though OnDrag still forwards drag deltas.
        if (m_locked)
        {
            return;
        }
        if (!pressed)
        {
            LevelSelection.Instance.WorldButtonReleased(this);
            // On release the particle force is reset to zero.
            LevelSelection.Instance.ApplyForceToParticles(Vector3.zero);
        }
        else
        {
            LevelSelection.Instance.WorldButtonPressed(this);
        }
    }

    protected void OnDrag(Vector2 delta)
    {
        LevelSelection.Instance.ApplyForceToParticles(delta);        
    }
}
