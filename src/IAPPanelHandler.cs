/*
 * Shows a purchase panel for a level or a cat and remembers which kind of purchase was asked for.
 * When the buy action fires, it hands that purchase to the Purchaser found by tag. A level can be
 * offered for real money or, when a coin cost is given, for coins checked against the player's
 * ScoreHandler. Start must run before any show call, because the purchaser and the score handler
 * are looked up there.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPPanelHandler : MonoBehaviour
{

    public GameObject IAPPanel;
    public Button BuyButton;
    public Button BuyCoinsButton;
    public Text amountText;

    private LevelType m_leveltype;
    private string m_catType;

    int m_coinsCost = -1;

    /// <summary>
    /// Selects the branch in CallPurchasing. It stays -1 until a show method runs; at -1
    /// CallPurchasing buys nothing and only hides the panel.
    /// </summary>
    int m_purchasingType = -1; //0 = level,1 = cat,2 = coins

    private Purchaser m_purchaser;
    protected ScoreHandler scHandle;

    // Use this for initialization
    void Start()
    {
        m_purchaser = GameObject.FindGameObjectWithTag("Purchaser").GetComponent<Purchaser>();

        if (IAPPanel == null)
        {
            Debug.LogError("IAPPanel for " + name + " doesn't assigned!");
        }

        GameObject player = GameObject.Find("Player");
        scHandle = player.GetComponent<ScoreHandler>();
    }

    public void showIAPPanel(LevelType levelType)
    {
        showIAPPanel(levelType, -1);//no coins purchasing mode
    }

    public void showIAPPanel(LevelType levelType, int coinsCost)
    {
        IAPPanel.SetActive(true);

        m_leveltype = levelType;
        m_purchasingType = 0;
        Debug.Log("Ask for iap level " + levelType);

        // Shows the cost exactly as given, so the level-only overload displays -1.
        amountText.text = coinsCost.ToString();

        if (coinsCost < 0)//no coins - show buyButton
        {
            BuyButton.gameObject.SetActive(true);
            BuyCoinsButton.gameObject.SetActive(false);
        }
        else
        {
            m_purchasingType = 2; //coins
            BuyButton.gameObject.SetActive(false);
            BuyCoinsButton.gameObject.SetActive(true);
            // With 40 coins and a cost of 50, the button is disabled and drawn at alpha 128 of
            // 255. The cost is stored only when the player can afford it.
            if (scHandle.Coins >= coinsCost)
            {

                BuyCoinsButton.enabled = true;
                BuyCoinsButton.gameObject.GetComponentInChildren<Image>().color = new Color32(255, 255, 255, 255);
                m_coinsCost = coinsCost;
            }
            else
            {
                BuyCoinsButton.enabled = false;
                BuyCoinsButton.gameObject.GetComponentInChildren<Image>().color = new Color32(255, 255, 255, 128);
            }
        }
    }

    public void showIAPPanel(string catType)
    {
        if (IAPPanel == null)
        {
            Debug.LogError("SHOWING! IAPPanel for " + name + " doesn't assigned!");
        }

        IAPPanel.SetActive(true);

        m_catType = catType;
        m_purchasingType = 1;
        Debug.Log("Ask for iap cat " + catType);
    }

    public void hideIAPPanel()
    {
        IAPPanel.SetActive(false);
    }

    public void CallPurchasing()
    {
        if (m_purchasingType == 0)
        {
            m_purchaser.BuyLevel(m_leveltype);
        }

        if (m_purchasingType == 1)
        {
            m_purchaser.BuyCat(m_catType);
        }

        if (m_purchasingType == 2)
        {
            m_purchaser.BuyLevelByCoins(m_leveltype, m_coinsCost);
        }

        // Hides the panel right after the request, whichever mode ran.
        hideIAPPanel();
    }


}
