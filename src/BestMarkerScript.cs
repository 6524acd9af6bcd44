using UnityEngine;

/// <summary>
/// Отвечает за расстановку указателя рекорда.
/// </summary>
public class BestMarkerScript : CrateScript
{
    /// <summary>
    /// Тип уровня.
    /// </summary>
    public LevelType levelType;

    /// <summary>
    /// Изначальная высота.
    /// </summary>
    float initialY;

    /// <summary>
    /// Обработчик для вычисления перемещения.
    /// </summary>
    private Vector3 m_CurrentVelocity;

    /// <summary>
    /// Инициализация начальных значений и размещение рекорда.
    /// </summary>
    protected new void Start()
    {
        // base.Start sets up the inherited player and score references and the hover bounds.
        base.Start();
        initialY = transform.position.y;
        resetBestMarker();
    }

    /// <summary>
    /// Обновление значения и размещение на новой дистанции рекорда.
    /// </summary>
    public void resetBestMarker()
    {
        GameObject gmLayer = GameObject.Find("gameLayer");
        int highScore = ScoreHandler.getHighScoreFromDB(levelType);
        // One unit of x per point of high score, counted from gameLayer. gameLayer at -5 with a
        // best of 120 puts the marker at x 115.
        transform.position = new Vector3(gmLayer.transform.position.x + highScore, initialY, transform.position.z);
    }
    
    /// <summary>
    /// Установление дистанции по высоте относительно игрока.
    /// </summary>
    void Update()
    {
        Vector3 targetPos = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z);
        // A smooth time of zero makes the marker follow the camera height with practically no lag.
        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref m_CurrentVelocity, 0f);
    }
}
