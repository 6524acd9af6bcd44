/*
 * Shows a prize chosen by the wheel. TrackWheel sets the cost or id, place shows it at screen
 * center with a cost label or a costume or puzzle model, and run starts the inherited lerp. The
 * prize is applied once, when it vanishes, or when the object is destroyed while still placed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PrizeCarrier : BonusCarrier
{
	
	public PrizeType prizeType;

	public bool dynamicChild;

	public Vector2 startFromPos = new Vector2 (0, 0);

	/// <summary>
	/// -1 means unset; place builds a costume or puzzle child only when the matching id has been
	/// set.
	/// </summary>
	private int costumeId = -1;
	private int piceId = -1;

	private Text prizeCostText;//spec for PrizeCosts

	private int prizeCost = -1;

	private ScoreHandler scHandle;

    private AudioSource prizeSound;

	private bool placed = false;
	
	protected override void Start ()
	{
		base.Start ();
		prizeCostText = GetComponentInChildren<Text> ();
		scHandle = GameObject.Find ("Player").GetComponent<ScoreHandler> ();
        prizeSound = GetComponent<AudioSource>();
    }
				
	public void place ()
	{

		gameObject.SetActive(true);
		placed = true;
		// Screen center plus startFromPos in pixels, converted back at the object's current screen
		// depth so only x and y change.
		transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width / 2 + startFromPos.x, Screen.height / 2 + startFromPos.y, Camera.main.WorldToScreenPoint (transform.position).z));
			
		if ((prizeCost >= 0) && (prizeCostText != null))
		{
			prizeCostText.text = prizeCost.ToString ();
			prizeCostText.color = Color.black;
		}
		
		if (dynamicChild)
		{
			for (int i =0; i<transform.childCount; i++)
			{
				// Destroy takes effect at the end of the frame, so childCount does not shrink
				// while this loop runs.
				Destroy (transform.GetChild(i).gameObject);
			}
			
			if (prizeType.Equals(PrizeType.Character) && (costumeId != -1))
			{
				string costumePath;
				CostumeSelector.costumeList.TryGetValue (costumeId, out costumePath);
				GameObject costume = Instantiate (Resources.Load (costumePath, typeof(GameObject))) as GameObject;
				costume.transform.parent = transform;
				costume.transform.localPosition = Vector3.zero;
				// The costume is shrunk to a third of its prefab scale and its Animator is removed
				// so it stays still; all child sprites are then drawn at sorting order 10.
				costume.transform.localScale = costume.transform.localScale / 3;

				Destroy (costume.GetComponent<Animator> ());
				SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer> ();
				foreach (SpriteRenderer renderer in renderers)
				{
					renderer.sortingOrder = 10;
				}
				
			}else
				if (prizeType.Equals(PrizeType.Puzzle) && (piceId != -1))
			{
				string puzzlePath;
				LevelLocker.puzzleList.TryGetValue(piceId, out puzzlePath);
				GameObject puzzle = Instantiate (Resources.Load (puzzlePath, typeof(GameObject))) as GameObject;
				puzzle.transform.parent = transform;
				puzzle.transform.localPosition = Vector3.zero;
			}
		}
		
	}
	
	public void run ()
	{
		lerp = true;

		if (prizeCostText != null)
		{
			prizeCostText.color = Color.white;
		}

		if(prizeSound != null)
		{
			prizeSound.Play();
		}
	}

	protected override void OnVanish()
	{
        ApplyPrize();
	}

    void OnDestroy()
	{
        Debug.Log("OnDestroy placed = " + placed);
        if(placed)
        {
          ApplyPrize();
        }
	}

    void ApplyPrize()
    {
        Debug.Log("Apply prize called");
        // Clearing placed first means an OnDestroy after OnVanish does not apply the prize a
        // second time.
        placed = false;
        // Only Energy and Coins add prizeCost; every type still triggers the score sync and cloud
        // save below.
        if (PrizeType.Energy.Equals(prizeType)){
			scHandle.Energy += prizeCost;
		}
		if (PrizeType.Coins.Equals(prizeType)){
			scHandle.Coins += prizeCost;
		}

        scHandle.sendToHighScore(LevelType.None);
        PlayGamesCloudSaver.Instance.SaveToCloud();
    }

	public int CostumeId
	{
		get
		{
			return costumeId;
		}
		set
		{
			costumeId = value;
		}
	}

	
	public int PiceId
	{
		get
		{
			return piceId;
		}
		set
		{
			piceId = value;
		}
	}
	
	
	public int PrizeCost
	{
		get
		{
			return prizeCost;
		}
		set
		{
			prizeCost = value;
		}
	}
	
}
