using UnityEngine;

/// <summary>
/// Отвечает за бонус, реализованный в виде курицы, появляющейся на поверхности.
/// </summary>
public class BreederCrateScript : CrateScript
{
    /// <summary>
    /// Включение курицы.
    /// </summary>
    private bool lerp;

    /// <summary>
    /// Целевая позиция отлета (для вертикального взлета).
    /// </summary>
    private Vector3 curTargetPos;

    /// <summary>
    /// Обработчик для вычисления перемещения.
    /// </summary>
    private Vector3 m_CurrentVelocity;

    /// <summary>
    /// Коэффициент монет.
    /// </summary>
    public int breederXX = 1;

    /// <summary>
    /// Положение курицы по оси X
    /// </summary>
    public int breederXPos = 50;
    
    /// <summary>
    /// Расстановка курицы.
    /// </summary>
    protected new void Start()
    {
        base.Start();
        // Starts in play, so CrateManager's placeCrate never relocates it while it waits.
        transform.position = new Vector3(breederXPos, Camera.main.transform.position.y, transform.position.z);
        inPlay = true;
    }

    /// <summary>
    /// Получение монет у игрока.
    /// </summary>
    /// <param name="other"></param>
    protected new void OnTriggerEnter2D(Collider2D other)
    {
        // The base handler throws a picked crate 10 left and 30 up. Saving and restoring keeps the
        // chicken where it was caught, so the climb starts from there.
        Vector3 caughtPos = transform.position;

        base.OnTriggerEnter2D(other);

        transform.position = caughtPos;

        // Same pickup condition as the base handler.
        if (other.tag == "Player" && !plHandle.IsDead && !plHandle.isCatotonic)
        {
                // Only active objects tagged Bird get the multiplier. Birds spawned later keep
                // their own value.
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("Bird"))
                {
                    BirdFlyScript bfs = go.GetComponent<BirdFlyScript>();
                    if (bfs != null)
                    {
                        bfs.increaseCoins(breederXX);
                    }
                }
                // Flies 30 units straight up, then returns to breederXPos after 10 seconds.
                curTargetPos = caughtPos + (Vector3.up * 30);
                lerp = true;
                inPlay = false;
                Invoke("placeAgain", 10);
        }
    }


    /// <summary>
    /// Взлет курицы над поверхностью.
    /// Спуск курицы под поверхностью, обновление координат.
    /// </summary>
    void Update()
    {
        // The climb takes precedence over camera following until it ends.
        if (lerp)
        {
            transform.position = Vector3.MoveTowards(transform.position, curTargetPos, 0.25f);
            if (Vector3.Distance(transform.position, curTargetPos) < 0.25f)
            {
                lerp = false;
            }
            return;
        }

        if (inPlay)
        {
            Vector3 targetPos = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z);
            transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref m_CurrentVelocity, 0f);
        }
    }

    /// <summary>
    /// Расстановка курицы после определенного времени
    /// </summary>
    void placeAgain()
    {
        // Puts back the state Start set up. The birds' multiplier is not changed here.
        transform.position = new Vector3(breederXPos, Camera.main.transform.position.y, transform.position.z);
        lerp = false;
        inPlay = true;
        Debug.Log("Breeder placeAgain : " + name + ":" + transform.position);
    }
}
