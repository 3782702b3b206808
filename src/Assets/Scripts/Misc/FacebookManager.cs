/*
 * A lazily created singleton kept across scene loads. Init starts the Facebook SDK once, and
 * PostLoveCard posts a localized costume quote whose result reaches onFacebookPostShared
 * subscribers.
 */
using UnityEngine;

public class FacebookManager : MonoBehaviour 
{
	public delegate void FacebookPostShared(bool success);
	public static event FacebookPostShared onFacebookPostShared;
	
	public static bool IsAvailable
	{
		get { return Globals.RUNTIME_PLATFORM == Globals.Platform.iOS || Globals.RUNTIME_PLATFORM == Globals.Platform.GooglePlay; }
	}
	
	#region Singleton
	
	static FacebookManager _instance = null;
	public static FacebookManager Instance
	{
		get
		{
			// First access builds one; AddComponent runs Awake, which sets _instance.
			if(_instance == null)
			{
				GameObject fbGO = new GameObject("FacebookManager");
				_instance = fbGO.AddComponent<FacebookManager>();
			}
			
			return _instance;
		}
	}
	
	void Awake()
	{
		// A second manager created later destroys its own object, so only the first stays.
		if(_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	#endregion
	
	public void Init()
	{
		if(!FB.IsInitialized)
			FB.Init(OnInitComplete);
	}
	
	void OnInitComplete()
	{
		Debug.Log("FacebookManager::OnInitComplete()");
	}
	
	public void PostLoveCard(string costumeName)
	{
		string quote;
		string author;
		// The key comes from the upper-cased name, e.g. "hat" gives COSTUME_HAT_QUOTE; the post
		// text is quote, " - ", author.
		LocalizationManager.Instance.GetLocalizedQuote("COSTUME_" + costumeName.ToUpper() + "_QUOTE", out quote, out author);
		
		FB.Feed("Fall in Love", quote + " - " + author, OnPostShared);
	}
	
	void OnPostShared(bool success)
	{
		if(onFacebookPostShared != null)
			onFacebookPostShared(success);
	}
}
