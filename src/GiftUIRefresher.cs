/*
 * Every 30 seconds of game time, asks GiftHandler whether the gift is ready and updates the gift
 * buttons. Once a check has found the gift not ready, the next check loads MainMenuScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GiftUIRefresher : MonoBehaviour
{
    public GameObject gameLayer;
    GiftHandler m_giftHandler;
    float m_prevTime;
    bool m_overdue = false;

    // Use this for initialization
    void Start()
    {
        m_giftHandler = gameLayer.GetComponent<GiftHandler>();
        m_prevTime = Time.time;
        refreshGiftStatus();
    }

    void OnGUI()
    {
        // OnGUI can run several times a frame, but resetting m_prevTime lets only one call through
        // per 30-second window.
        if (Time.time - m_prevTime > 30.0f)
        {
            m_prevTime = Time.time;
            if (m_overdue)
            {
                SceneManager.LoadScene("MainMenuScene");
            }
            refreshGiftStatus();
        }
    }

    void refreshGiftStatus()
    {
        if (GiftHandler.isGiftReady())
        {
            m_giftHandler.setGiftActive(true);
        }
        else
        {
            m_giftHandler.setGiftActive(false);
            m_overdue = true;
        }
    }
}
