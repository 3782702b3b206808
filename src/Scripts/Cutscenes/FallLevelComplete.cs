/*
 * Runs the character's walk-on cutscene on the level-complete screen. Reset restores the start
 * pose, hides the three balloons and puts the next level's costume in m_balloonKaisaCostume, and
 * PlayCutscene tweens this object to local x 50. When that tween ends, iTween calls WalkCompleted,
 * which stops walking and starts the PlayDialogue coroutine. PlayDialogue shows the balloons in
 * turn, flips the character and tweens it to x -110, and CutsceneEnded then restores the idle
 * sprite. Every wait and tween here ignores time scale, so the sequence plays even when time is
 * stopped, and Reset must run before each PlayCutscene because the tweens move from the current
 * position.
 */
using UnityEngine;
using System.Collections;

public class FallLevelComplete : MonoBehaviour
{
	[SerializeField]
	private GameObject						m_costume;

	[SerializeField]
	private GameObject						m_kaisa;

	[SerializeField]
	private GameObject						m_balloonEnter;

	[SerializeField]
	private GameObject						m_balloonExit;

	[SerializeField]
	private GameObject						m_balloonKaisa;

	[SerializeField]
	private UI2DSprite						m_balloonKaisaCostume;


	private UI2DSpriteAnimation				m_spriteAnimator;

	private UI2DSprite						m_spriteRenderer;


	private Vector3							m_startPosition;

	private Sprite							m_idleSprite;


	/// <summary>
	/// Caches the renderer's starting sprite as the idle frame and the starting position, so Reset
	/// and the end-of-walk callbacks can return to them.
	/// </summary>
	private void Awake()
	{
		m_spriteRenderer		= GetComponent<UI2DSprite>();
		m_spriteAnimator		= GetComponent<UI2DSpriteAnimation>();

		m_idleSprite			= m_spriteRenderer.sprite2D;

		m_startPosition			= transform.localPosition;
	}

	public void PlayCutscene()
	{
		Hashtable	ht		= new Hashtable();

		ht.Add("time", 3);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("x", 50);
		ht.Add("islocal", true);
		ht.Add("ignoretimescale", true); 
		// iTween sends "WalkCompleted" by name to this object when the 3 s walk ends, so renaming
		// that method silently breaks the chain into the dialogue.
		ht.Add("oncomplete", "WalkCompleted");

		iTween.MoveTo(gameObject, ht);

		PlayWalkAnimation(true);
	}

	public void Reset()
	{
		m_costume.GetComponent<UI2DSprite>().sprite2D		= DecorativeObject.Instance.Sprite;
		
		m_costume.transform.localPosition					= DecorativeObject.Instance.m_localPositionUI;

		// Picks the costume for the next level: the world decides which level list is read, and
		// each index wraps with modulo. The three special worlds use s_levelWorldIndex as is,
		// while the social world adds one.
		int nextLevelIndex									= -1;
		DecorativeObject.SpriteObject sprite				= null;

		if (Globals.CurrentWorld == Globals.HARDCORE_WORLD_ID)
		{
			nextLevelIndex									= Globals.s_levelWorldIndex % Globals.HardcoreLevels.Count;
			sprite											= DecorativeObject.Instance.m_sprites.Find(s => s.name.Equals(Globals.HardcoreLevels[nextLevelIndex].costume));
		}
		else if (Globals.CurrentWorld == Globals.CHRISTMAS_WORLD_ID)
		{
			nextLevelIndex									= Globals.s_levelWorldIndex % Globals.ChristmasLevels.Count;
			sprite											= DecorativeObject.Instance.m_sprites.Find(s => s.name.Equals(Globals.ChristmasLevels[nextLevelIndex].costume));
		}
		else if (Globals.CurrentWorld == Globals.TREASURE_WORLD_ID)
		{
			nextLevelIndex									= Globals.s_levelWorldIndex % Globals.TreasureLevels.Count;
			sprite											= DecorativeObject.Instance.m_sprites.Find(s => s.name.Equals(Globals.TreasureLevels[nextLevelIndex].costume));
		}
        else if (Globals.CurrentWorld == Globals.SOCIAL_WORLD_ID)
        {
			nextLevelIndex									= (Globals.s_levelWorldIndex + 1) % Globals.SocialLevels.Count;
			sprite											= DecorativeObject.Instance.m_sprites.Find(s => s.name.Equals(Globals.SocialLevels[nextLevelIndex].costume));
        }
        else
        {
			// Regular worlds sit in Globals.Levels in blocks of 18. For example, world 3 with
			// s_levelWorldIndex 4 reads 4 + 36 = 40, wrapped by Levels.Count.
			nextLevelIndex									= (Globals.s_levelWorldIndex + 18 * (Globals.CurrentWorld - 1)) % Globals.Levels.Count;
			sprite											= DecorativeObject.Instance.m_sprites.Find(s => s.name.Equals(Globals.Levels[nextLevelIndex].costume));
        }

		m_balloonKaisaCostume.sprite2D						= sprite.sprite;
		m_balloonKaisaCostume.transform.localPosition		= sprite.positionUI;

		transform.localScale								= Vector3.one;
		transform.localPosition								= m_startPosition;

		// m_kaisa starts mirrored on x. WalkCompleted sets it to Vector3.one, and PlayDialogue
		// mirrors it back after its balloon.
		m_kaisa.transform.localScale						= new Vector3(-1.0f, 1.0f, 1.0f);

		PlayWalkAnimation(false);

		m_balloonEnter.SetActive(false);
		m_balloonExit.SetActive(false);
		m_balloonKaisa.SetActive(false);
	}

	/// <summary>
	/// Walking is shown only by enabling the sprite animator. Disabling it freezes whatever frame
	/// is showing, so callers then put m_idleSprite back themselves.
	/// </summary>
	private void PlayWalkAnimation(bool play)
	{
		m_spriteAnimator.enabled = play;
	}

	/// <summary>
	/// Timeline: the enter balloon shows for 1.5 s, then a 1 s gap, then the m_kaisa balloon for
	/// 1.5 s and another 1 s gap. After that comes the flip and the 3 s walk out, and the exit
	/// balloon hides 2 s into that walk.
	/// </summary>
	private IEnumerator PlayDialogue()
	{
		m_balloonEnter.SetActive(true);
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(1.5f));
		m_balloonEnter.SetActive(false);
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(1.0f));

		m_balloonKaisa.SetActive(true);
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(1.5f));
		m_kaisa.transform.localScale						= new Vector3(-1.0f, 1.0f, 1.0f);
		m_balloonKaisa.SetActive(false);
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(1.0f));

		// A negative x scale mirrors the character so it faces the way it is about to walk, toward
		// x -110.
		transform.localScale								= new Vector3(-1.0f, 1.0f, 1.0f);
		
		m_balloonExit.SetActive(true);


		Hashtable	ht		= new Hashtable();
        
		ht.Add("time", 3);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("x", -110);
		ht.Add("islocal", true);
		ht.Add("ignoretimescale", true);
		// iTween sends CutsceneEnded to this object when the exit walk finishes.
		ht.Add("oncomplete", "CutsceneEnded");
		
		iTween.MoveTo(gameObject, ht);

		PlayWalkAnimation(true);

		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(2.0f));
		m_balloonExit.SetActive(false);
	}

	private void WalkCompleted()
	{
		PlayWalkAnimation(false);
		m_kaisa.transform.localScale						= Vector3.one;
		m_spriteRenderer.sprite2D							= m_idleSprite;
		// The coroutine is started by its string name, so that name has to match the method
		// exactly.
		StartCoroutine("PlayDialogue");
	}

	private void CutsceneEnded()
	{
		PlayWalkAnimation(false);
		m_spriteRenderer.sprite2D							= m_idleSprite;
	}
}
