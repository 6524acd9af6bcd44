/*
 * Character variants configure gameplay when a costume is applied. initCharacter runs the base
 * setup first: it turns antenna colliders on, resets the coin and energy multipliers to 1, shows
 * the balloon crate and hides the broom crate. Each subclass overrides part of that setup. Every
 * override calls the base first, so its own change wins over the defaults, and bonuses left by a
 * previous character are cleared.
 */
using UnityEngine;


public abstract class AbstractCharacter : MonoBehaviour{
	protected GameObject broomCrate;
	protected GameObject ballonCrate;

	// Use this for initialization
	void Start ()
	{
	}

	protected virtual void initInternalCharacter() {
		setAntennsActive(true);
		doubleCoins(false);
		doubleEnergy(false);
		flyManager ();
	}

	protected void setAntennsActive(bool active){
		// Affects every object tagged AntennBody in the scene, not only those under this
		// character, and each one is expected to carry an EdgeCollider2D.
		GameObject[] antenns = GameObject.FindGameObjectsWithTag("AntennBody");
		for (int i = 0; i < antenns.Length; i++) {
			antenns[i].GetComponent<EdgeCollider2D>().enabled = active;		
		}
	}

	protected void doubleCoins(bool active) {
		// The ScoreHandler is looked up on this object or its parents; without one, the multiplier
		// is left unchanged.
		ScoreHandler scoreHandler = GetComponentInParent<ScoreHandler>();
		if (scoreHandler != null) {
			scoreHandler.CoinKoeff = active ? 2 : 1;
		}
	}

	protected void doubleEnergy(bool active) {
        ScoreHandler scoreHandler = GetComponentInParent<ScoreHandler>();
        if (scoreHandler != null) {
            scoreHandler.EnergyKoeff = active ? 2 : 1;
        }
    }

	protected virtual void flyManager(){
        GameObject gameLayer;
        // Only direct children of gameLayer are searched. If gameLayer is missing, crates cached
        // by an earlier call stay in use.
        if ((gameLayer = GameObject.Find("gameLayer"))) {
            Transform t = gameLayer.transform;
            for (int i = 0; i < t.childCount; i++) {
                GameObject child = t.GetChild(i).gameObject;
                if (child.name == "broomCrate") {
                    broomCrate = child;
                }
                if (child.name == "ballonCrate") {
                    ballonCrate = child;
                }
            }
        }
        if (broomCrate != null) {
			broomCrate.SetActive (false);
		}
		
		if (ballonCrate != null) {
			ballonCrate.SetActive (true);
		}
	}

    public void initCharacter() {
        initInternalCharacter();
    }
}

public class BaseCharacter: AbstractCharacter{
	
	protected override void initInternalCharacter() {
		base.initInternalCharacter();
	}
}

public class BroomCharacter: AbstractCharacter{
	protected override void initInternalCharacter() {
		base.initInternalCharacter();
	}

	protected override void flyManager(){
		base.flyManager();
		// Runs after the base has shown the balloon, so the final state is broom shown and balloon
		// hidden.
		if (broomCrate != null) {
			broomCrate.SetActive (true);
		} else {
			Debug.Log("BroomCharacter: Broom Crate not found!");
		}
		
		if (ballonCrate != null) {
			ballonCrate.SetActive (false);
		} else {
			Debug.Log("BroomCharacter: Ballon Crate not found!");
		}
	}
}

public class EnergyCharacter: AbstractCharacter{
	protected override void initInternalCharacter() {
		base.initInternalCharacter();
		doubleEnergy(true);
	}
}

public class GhostCharacter: AbstractCharacter{
	protected override void initInternalCharacter() {
		base.initInternalCharacter();
	    setAntennsActive(false);
	}
	protected override void flyManager(){
		base.flyManager();
		// Hiding the balloon after the base leaves both crates hidden, since the base already hid
		// the broom.
		if (ballonCrate != null) {
			ballonCrate.SetActive (false);
		}		
	}
}

public class MoneyBagCharacter: AbstractCharacter{
	
	protected override void initInternalCharacter() {
		base.initInternalCharacter();
	    doubleCoins(true);
	}
}
