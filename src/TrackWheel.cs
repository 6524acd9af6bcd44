/*
 * Runs a prize wheel. Dragging rotates the transform directly and records recent angle steps;
 * release turns their average into a clamped motor speed, and friction slows the wheel until it
 * stops on a 30-degree mark. One second later, unlockPrize turns the sector reported by
 * SectorHandler into a prize on a PrizeCarrier. OnGUI picks the retry, video or out-of-coins
 * buttons from the coin balance. turningBlocked gates input: it is set in Start and when the wheel
 * stops, and cleared by unblockTurn, which prepareNewTurn calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TrackWheel : MonoBehaviour
{
	public float friction = 0.1f;
	
	public GameObject prizeCase;
	public GameObject prizeButton;
	public GameObject settingsButton;
	public GameObject wheelShadow;
	public GameObject retryButton;
	public GameObject retryCostText;
	public GameObject retry4videoButton;
	public GameObject notEnoughCoinsButton;
	public GameObject costingText;
	
	[HideInInspector]
	public int selectedSector;
	
	/// <summary>
	/// Price of one spin; Start copies it to both cost labels and to the ad handler's videoCost.
	/// </summary>
	private static int turnCost = 75;
	public static int TurnCost {get{ return turnCost;}}
	
	private Vector2 screenCenter;
	private Vector2 currentPos;
	private Vector2 prevPos;
	private Vector2 delta;
	private bool drag = false;
	private bool freeRotation = false;
	
	private bool turningBlocked;
	private float currentSpeed;
	private int speedKoeff = 0;
	/// <summary>
	/// lastSpeeds is a ring buffer of the last five drag samples; lastSpeedPointer wraps to 0 after
	/// index 4.
	/// </summary>
	private int lastSpeedSize = 5;
	private float[] lastSpeeds;
	private int lastSpeedPointer;
	
	private WheelJoint2D wheel;
	private JointMotor2D motor;
	
	private float rotate;
	private int targ;

	private ScoreHandler _scoreHandler;
	
	private bool showMainButtons = true;
	
	public GameObject[] carriers;
	
	private PrizeCarrier currentCarrier;
	
	private bool watchedVideo;
	private bool awaitingReward;
	
	private ADHandler _adHandler;

	// Use this for initialization
	void Start () 
	{
		screenCenter = new Vector2(Screen.width/2, Screen.height/2);
		wheel = GetComponent<WheelJoint2D> ();
		motor = wheel.motor;

		speedKoeff = 0;
		lastSpeeds = new float[lastSpeedSize];
		for (int i = 0; i<lastSpeedSize; i++)
		{
			lastSpeeds[i] = 0;
		}

		_scoreHandler = GameObject.Find ("Player").GetComponent<ScoreHandler> ();

		retryCostText.GetComponent<Text> ().text = turnCost.ToString ();
		costingText.GetComponent<Text> ().text = turnCost.ToString();
		costingText.SetActive (true);
		
		currentCarrier = getPrizeCarrier (PrizeType.Energy);
		
		blockTurn ();
		PlayGamesActivator.unlockSoldierOfFortune ();
		
		
		// Range(0, 10) yields 0 to 9, so a 3-in-10 chance marks the video as watched, which hides
		// the video retry when coins run short.
		int rnd = UnityEngine.Random.Range (0, 10);
		if (rnd > 6)
		{
			watchedVideo = true;
		}
		
		_adHandler = GetComponent<ADHandler> ();
		_adHandler.videoCost = turnCost;
	}
	
	// Update is called once per frame
	void Update () 
	{
		HandleSwipe ();
		
		if(drag)
		{
			// Vector2.Angle treats both screen positions as vectors from the bottom-left origin
			// and is unsigned. The sign comes from which half of the screen the pointer is on and
			// whether it moved up or down.
			float deg = Vector2.Angle (prevPos, currentPos);
			if (screenCenter.x < currentPos.x)
			{
				if(prevPos.y - currentPos.y < 0)
				{
					speedKoeff = 1;
				}else
				{
					speedKoeff = -1;
				}
			}else
			{
				if(prevPos.y - currentPos.y < 0)
				{
					speedKoeff = -1;
				}else
				{
					speedKoeff = 1;
				}
			}
			// Right half moving up, or left half moving down, gives +1; tripling turns 0.5 degrees
			// into 1.5 degrees of rotation this frame.
			deg = deg * speedKoeff * 3;
			Quaternion q = Quaternion.Euler (0, 0, deg + transform.eulerAngles.z);
			transform.rotation = q;
			
			// Samples are stored as deg × -100, so 1.5 degrees records -150.
			lastSpeeds[lastSpeedPointer] = deg * -100;
			lastSpeedPointer++;
			if (lastSpeedPointer == lastSpeedSize)
			{
				lastSpeedPointer = 0;
			}
			
			prevPos = currentPos;
		} else 
		if(freeRotation)
		{
			
			// Below 15 the motor is not rewritten, so the wheel keeps its last motor speed until
			// it lands on a mark.
			if (Mathf.Abs(currentSpeed) < 15)
			{
				//т.к покрутили - значит будет хоть какая-то скорость
				if (Mathf.Abs(currentSpeed) < 7.5)
				{
					currentSpeed = 10 * speedKoeff;
				}
				
				// Rounding 359.6 gives 360, which roundTo30Degree keeps as 360, so that stop is
				// still reachable.
				rotate = Mathf.Round(transform.eulerAngles.z);
				
				//определяем ближайшую цель
				targ = roundTo30Degree(rotate);
				
				//подтормаживаем если средняя скорость 
				if ((rotate > targ-1) && (rotate < targ+1))
				{
					// Because rotate is a whole degree, this window holds only when rotate equals
					// targ; the wheel then stops, input is blocked and unlockPrize runs one second
					// later.
					motor.motorSpeed = 0;
					wheel.motor = motor;
					freeRotation = false;
					speedKoeff = 0;
					blockTurn();
					Invoke("unlockPrize", 1);
				}  
			}else
			{
				if (currentSpeed>0)
				{
					currentSpeed -=friction * Time.deltaTime;
				}else
				{
					currentSpeed +=friction * Time.deltaTime;
				}
				
				motor.motorSpeed = currentSpeed;
				wheel.motor = motor;
			}
		}
		
	}
	
	
	
	
	private void HandleSwipe()
	{
		if (!turningBlocked)
		{
			HandleMouse();
			HandleTouch();
		}
	}
	
	
	private void HandleMouse()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition. y));
			RaycastHit hit;
			
			// Any 3D collider under the pointer starts a drag, and prevPos is taken only when a
			// drag begins.
			if (Physics.Raycast (ray, out hit))
			{
				if (!freeRotation)
				{
					if(!drag)
					{
						prevPos = new Vector2(Input.mousePosition.x, Input.mousePosition. y); 
					}
					drag = true;
				}
			}
		}
		
		if (drag)
		{
			currentPos = new Vector2(Input.mousePosition.x, Input.mousePosition. y);
		}
		
		
		if (Input.GetMouseButtonUp(0))
		{
			if (drag)
			{
				releaseWheel();
			}
		}
	}	 
	
	private void HandleTouch()
	{
		if (Input.touches.Length > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			if (touch.phase == TouchPhase.Began)
			{
				Ray ray = Camera.main.ScreenPointToRay(new Vector2(touch.position.x, touch.position. y));
				RaycastHit hit;
				
				if (Physics.Raycast (ray, out hit))
				{
					if (!freeRotation)
					{
						if(!drag)
						{
							prevPos = new Vector2(touch.position.x, touch.position. y); 
						}
						drag = true;
					}
				}
			}
			
			if (drag)
			{
				currentPos = new Vector2(touch.position.x, touch.position. y);
			}
			
			
			if (touch.phase == TouchPhase.Ended)
			{
				if (drag)
				{
					releaseWheel();
				}
			}
		}
	}
	
	private void releaseWheel()
	{
		awaitingReward = false;
		drag = false;
		freeRotation = true;
		
		// The average always divides by five, so a drag that filled only two samples of -300
		// averages -120.
		float avgSpd = getAvgSpeed();
		Array.Clear(lastSpeeds, 0, lastSpeedSize);
		int dir = 1;
		// Abs(x) != x holds only for negatives, so zero counts as positive.
		if (Mathf.Abs(avgSpd) != avgSpd)
		{
			//отрицательная скорость
			dir = -1;
		}
		//слишком медленно диск крутил
		if (Mathf.Abs(avgSpd) < 200)
		{
			// Integer Random.Range excludes the max, so a slow spin gets 150 to 349 and a fast one
			// 1450 to 1649, times dir; speeds in between pass through unchanged.
			currentSpeed = (200 + UnityEngine.Random.Range(-50,150)) * dir;
		}else
			//слишком быстро диск крутил
			if (Mathf.Abs(avgSpd) > 1500)
		{
			currentSpeed = (1500 + UnityEngine.Random.Range(-50,150)) * dir;
	}else
		{
			currentSpeed = avgSpd;
		}
	}
	
	private float getAvgSpeed()
	{
		float avg = 0;
		for (int i = 0; i<lastSpeedSize; i++)
		{
			avg = avg + lastSpeeds[i];
		}
		avg = avg / lastSpeedSize;
		return avg;
	}
	
	private int roundTo30Degree(float d)
	{
		// Rounds up to the next multiple of 30: 47 gives 60, 30 stays 30, 355 gives 360.
		d = Mathf.Floor (d);
		int result = Mathf.RoundToInt(d);
		if (result % 30 != 0)
		{
			result = (result / 30) * 30 + 30;
		}
		return result;
	}
	
	
	private void unlockPrize()
	{
		int energy = 0;
		int coins = 0;
		int costId = 0;
		int pieceId = 0;
		if ((selectedSector == 1) || (selectedSector == 7))
		{
			//выдаем костюм
			//узнаем сколько костюмов доступно
			
			int costumeCount = -1;
			// costumeCount becomes the highest key plus one, so Range picks an id from 2 up to the
			// highest key; with keys 0 to 5, that is 2 to 5.
			foreach (int id in CostumeSelector.costumeList.Keys)
			{
				if (id > costumeCount)
				{
					costumeCount = id;
				}
			}
			
			
			costumeCount++;
			costId = UnityEngine.Random.Range(2,costumeCount);
			Opener.openAccessLevel (costId);
			
			CostumeSelector.setCurrentCostumeIndex (costId);
		}else
		if (selectedSector == 2)
		{
			coins = 25;
		}else
		if (selectedSector == 3)
		{
			energy = 50;
		}else
		if ((selectedSector == 4) || (selectedSector == 10))
		{
			// Piece ids 1 to 16, since the max of 17 is excluded.
			pieceId = UnityEngine.Random.Range(1,17);
			LevelLocker.openPice(pieceId);
		}else
		if (selectedSector == 5)
		{
			coins = 75;
		}else
		if (selectedSector == 6)
		{
			energy = 99;
		}else
		if (selectedSector == 8)
		{
			coins = 99;
		}else
		if (selectedSector == 9)
		{
			energy = 75;
		}else
		if (selectedSector == 11)
		{
			coins = 50;
		}else
		if (selectedSector == 12)
		{
			energy = 25;
		}
		
		// The branches above are exclusive, so at most one prize value is set; for a sector
		// outside 1 to 12 none is, and the previous carrier is placed again.
		prizeCase.SetActive(true);
		prizeButton.SetActive (true);

		if (energy > 0)
		{
			currentCarrier = getPrizeCarrier (PrizeType.Energy);
			currentCarrier.PrizeCost = energy;
		}
		
		if (coins > 0)
		{
			currentCarrier = getPrizeCarrier (PrizeType.Coins);
			currentCarrier.PrizeCost = coins;		
		}

		if (costId > 0)
		{
			currentCarrier = getPrizeCarrier (PrizeType.Character);
			currentCarrier.CostumeId = costId;		
		}
		
		if (pieceId > 0)
		{
			currentCarrier = getPrizeCarrier (PrizeType.Puzzle);
			currentCarrier.PiceId = pieceId;
		}

		currentCarrier.place ();		
	}
	
	
	public void prepareNewTurn()
	{
		prepareNewTurn (true);
	}
	
	private void prepareNewTurn(bool useCoins)
	{
		//Deducting coins
		_scoreHandler.Coins -= turnCost;
		
		// Both overloads deduct turnCost; useCoins only moves the cost label to world origin and
		// plays its sound.
		if(useCoins)
		{
			costingText.transform.position = new Vector3(0,0,costingText.transform.position.z);
			costingText.GetComponent<AudioSource> ().Play ();
		}
		
		prizeCase.SetActive(false);
		prizeButton.SetActive (false);
		showMainButtons = false;
		unblockTurn ();
		_scoreHandler.sendToHighScore (LevelType.None);
	}
	
	public void getPrize ()
	{
		prizeCase.SetActive(false);
		prizeButton.SetActive (false);
		currentCarrier.run ();
		showMainButtons = true;
	}
	
	public void watchVideo ()
	{
		watchedVideo = true;
		awaitingReward = true;
		_adHandler.ShowRewardedAd ();
	}
	
	private void OnGUI()
	{
		// OnGUI can run several times per frame. The main buttons appear only after getPrize sets
		// showMainButtons and while the carrier's lerp is false.
		if (showMainButtons && !currentCarrier.lerp)
		{
			wheelShadow.SetActive (true);
			if (_scoreHandler.Coins < turnCost)
			{
				if (watchedVideo)
				{
					notEnoughCoinsButton.SetActive (true);
					retry4videoButton.SetActive (false);
				}else
				{
					notEnoughCoinsButton.SetActive (false);
					retry4videoButton.SetActive (true);
				}
			}else
			{
				if(awaitingReward)
				{
					// prepareNewTurn clears showMainButtons, so this path is not taken again until
					// the next prize is collected.
					prepareNewTurn(false);
				}else
				{
					retryButton.SetActive (true);
				}
			}
		}else
		{
			wheelShadow.SetActive (false);
			retryButton.SetActive (false);
			retry4videoButton.SetActive (false);
			notEnoughCoinsButton.SetActive (false);
		}		
	}
	
	public void blockTurn ()
	{
		turningBlocked = true;
		settingsButton.SetActive (true);
	}
	
	public void unblockTurn ()
	{
		turningBlocked = false;
		settingsButton.SetActive (false);
	}
	
	private PrizeCarrier getPrizeCarrier(PrizeType type)
	{
		// Returns the first carrier whose prizeType matches, or null if none does.
		for (int i =0; i<carriers.Length; i++)
		{
			if (carriers[i].GetComponent<PrizeCarrier>().prizeType.Equals (type))
			{
				return carriers[i].GetComponent<PrizeCarrier>();
			}
		}
		return null;
	}
}
