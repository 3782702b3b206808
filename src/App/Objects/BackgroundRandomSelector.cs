/*
 * On start, shows one of five numbered background sprites, picked at random, on this
 * SpriteRenderer.
 */
using UnityEngine;

public class BackgroundRandomSelector : MonoBehaviour 
{


	void Start () 
	{
		ChangeBackgroundRandomly();
	}
	
	int m_index;
	
	void ChangeBackgroundRandomly()
	{
		// Integer Random.Range excludes the upper bound, so the suffix is 1 to 5.
		Sprite backgroundSprite = Resources.Load("Backgrounds/background_" + Random.Range(1, 6).ToString(), typeof(Sprite)) as Sprite;
		GetComponent<SpriteRenderer>().sprite = backgroundSprite;

		Resources.UnloadUnusedAssets();
	}
}
