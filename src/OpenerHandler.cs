/*
 * Connects a level-lock debug screen to Opener. Its buttons read a level number from the
 * InputField to unlock or test that level, reset all levels to closed, or delete every PlayerPrefs
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenerHandler : MonoBehaviour {

    private Text resText;
    private InputField inpField;

    // Use this for initialization
    void Start () {
        this.resText = GameObject.Find("ResultText").GetComponent<Text> ();
        this.inpField = GameObject.Find("InputField").GetComponent<InputField> ();
    }

    public void unlock()
    {
        // int.Parse throws FormatException when the field does not hold a whole number.
        Opener.openAccessLevel (int.Parse (this.inpField.text));
    }

    public void cleanup()
    {
        Opener.reinit ();
    }

    public void check()
    {
        if (Opener.isOpened (int.Parse (this.inpField.text))) {
            this.resText.text = "Opened";
        } else {
            this.resText.text = "Closed";
        }
    }

    public void RemoveAllPreferences()
    {
        PlayerPrefs.DeleteAll ();
    }
}
