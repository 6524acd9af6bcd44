/*
 * Sets the sibling Text to the string stored under phraseKey in the fileName resource for the
 * current system language, also in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelveRio
{
[RequireComponent(typeof(Text))]
[ExecuteInEditMode]
[AddComponentMenu("SYLARIA/Text Localization")]
public class SYLARIATextLocalization : MonoBehaviour
{	
	public bool autoRefresh=true;
	public int fileId=-1;	
	public int phraseId=-1;
	public string fileName="none";	
	public string phraseKey="none";
		
	[Space(20)]
	public string resourceDir;
	public string localDir;
	private bool updated;
		
	/// <summary>
	/// Runs after Awake and OnEnable, so the text is translated once more here on first start.
	/// </summary>
	private void Start ()
	{
		UpdateTranslation ();
		updated=true;
	}
		
	/// <summary>
	/// Awake is the first of the three hooks, so on load it translates and OnEnable then skips.
	/// </summary>
	private void Awake ()
	{
			if (!updated) {
					UpdateTranslation ();
					updated=true;
			}
	}
		
	/// <summary>
	/// Because updated stays true, re-enabling the component does not refresh the text.
	/// </summary>
	private void OnEnable ()
	{
			if (!updated) {
					UpdateTranslation ();
					updated=true;
			}
	}
		
	public void UpdateTranslation ()
	{
			// Re-reads the system language before each lookup.
			SelveRioization.getInstance().initLang();
			GetComponent <Text> ().text = SelveRioization.getInstance ().getTranslation (fileName, phraseKey);
	}
		
		
	//################################## GETTER/SETTER ####################################
		
	public string LocalDir {
			get {
					return localDir;
			}
			set {
					localDir = value;
			}
	}
		
	public string ResourceDir {
			get {
					return resourceDir;
			}
			set {
					resourceDir = value;
			}
	}
		
	public bool AutoRefresh {
			get {
					return autoRefresh;
			}
			set {
					autoRefresh = value;
			}
	}
		
	public int FileId {
			get {
					return fileId;
			}
			set {
					fileId = value;
			}
	}

	public int PhraseId {
			get {
					return phraseId;
			}
			set {
					phraseId = value;
			}
	}
		
	public string FileName {
			get {
					return fileName;
			}
			set {
					fileName = value;
			}
	}
		
	public string PhraseKey {
			get {
					return phraseKey;
			}
			set {
					phraseKey = value;
			}
	}
}
}
