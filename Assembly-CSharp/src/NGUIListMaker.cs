/*
 * Base component for lists filled from JSON requests: ConditionSearchForm posts a form through the
 * JSonManager on the root object, and the request calls GetComplete by name when done. Subclasses
 * override GetComplete to build the list.
 */
using UnityEngine;

public class NGUIListMaker : MonoBehaviour
{
	public GameObject listContainer;
	public GameObject pageContainer;
	
	
	protected JSonManager jsonManager;
	protected NGUIPageCodeMaker pageController;
	
	void Awake ()
	{
		jsonManager = transform.root.GetComponent<JSonManager>();
		// The page-code maker calls OnPageClick on this component by name.
		pageController = new NGUIPageCodeMaker (pageContainer, this, "OnPageClick", 3);
	}
	
	public void ClearContainer ()
	{
		int count = listContainer.transform.childCount;
		for (int i = 0; i < count; i++) {
			DestroyImmediate (listContainer.transform.GetChild (0).gameObject);
		}
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
    
    public void ConditionSearchForm(WWWForm form)
    {
        if (jsonManager != null)
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete"));
    }
    
    public virtual void GetComplete()
    {
        Debug.Log("OK");
    }
	/// <summary>
	/// Destroys the list items and the page codes so that the next enable starts empty.
	/// </summary>
	void OnDisable ()
	{
		ClearContainer();
		
		pageController.ClearPageCodeObj();
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
}
