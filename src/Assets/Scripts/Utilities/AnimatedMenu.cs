/*
 * Base for menus that slide in from x -1000 to 0 and out to x 1000 over half a second with iTween,
 * deactivating themselves once the exit slide ends.
 */
using UnityEngine;
using System.Collections;

public class AnimatedMenu : MonoBehaviour 
{
	public virtual void Show()
	{	
		this.transform.localPosition = new Vector3(-1000.0f, 0.0f, 0.0f);
		this.gameObject.SetActive(true);
		
		// Stopping the running tween first keeps a Show and a Hide from moving the object at once.
		iTween.Stop(this.gameObject);
		
		Hashtable hash = new Hashtable();
		
		hash.Add("x", 0);
		hash.Add("time", 0.5f);
		hash.Add("islocal", true);
		// iTween calls the method named here on this object when the move ends; subclasses can
		// override MenuEnterComplete to react.
		hash.Add("oncomplete", "MenuEnterComplete");
		// Ignoring time scale lets the slide run even when Time.timeScale is 0.
		hash.Add("ignoretimescale", true);
		
		iTween.MoveTo(this.gameObject, hash);
	}
	
	public virtual void Hide() 
	{
		iTween.Stop(this.gameObject);
		
		Hashtable hash = new Hashtable();
		
		hash.Add("x", 1000);
		hash.Add("time", 0.5f);
		hash.Add("islocal", true);
		hash.Add("oncomplete", "MenuExitComplete");
		hash.Add("ignoretimescale", true);
		
		iTween.MoveTo(this.gameObject, hash);
	}
	
	protected virtual void MenuEnterComplete()
	{
	}
	
	protected virtual void MenuExitComplete()
	{
		this.gameObject.SetActive(false);
	}
}
