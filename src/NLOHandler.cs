using UnityEngine;

/// <summary>
/// Управление поведением НЛО.
/// </summary>
public class NLOHandler : MonoBehaviour
{
    #region Атрибуты
    /// <summary>
    /// Скорость в данный момент.
    /// </summary>
    public float currentSpeed = 0;

    /// <summary>
    /// Слой с поверхностью.
    /// </summary>
    public LayerMask groundLayer;

    /// <summary>
    /// Начальная скорость.
    /// </summary>
    public float initialSpeed = 0.01f;

    /// <summary>
    /// Максимальная скорость влета.
    /// </summary>
    public float maxSpeed = 0.05f;

    /// <summary>
    /// Ускорение.
    /// </summary>
    public float acceleration = 0.001f;

    /// <summary>
    /// Ссылка на игрока.
    /// </summary>
    private GameObject _player;

    /// <summary>
    /// Обработчк игрока.
    /// </summary>
    PlayerHandler plHandle;

    /// <summary>
    /// Длина ускорения.
    /// </summary>
    public float deltaY = 0.5f;

    /// <summary>
    /// Минимальное перемещение.
    /// </summary>
    public float minY = 1;

    /// <summary>
    /// Используется при расчете перемещения игрока вверх.
    /// </summary>
    private Vector3 _currentVelocity;

    /// <summary>
    /// Скорасть захвата НЛО игрока.
    /// </summary>
    public float takeAwaySpeed = 0.07f;

    /// <summary>
    /// Начальные координаты НЛО.
    /// </summary>
    Vector3 initialPos;

    /// <summary>
    /// Захват игрока или нет.
    /// </summary>
    bool catTaken;
    /// <summary>
    /// Whether the screenshot for the current capture has been requested. Only releaseCat clears
    /// it.
    /// </summary>
    bool prevTake;

    /// <summary>
    /// Скриншот при захвате.
    /// </summary>
    ScreenshotManager sm;

    /// <summary>
    /// Уменьшение громкости, если видно НЛО.
    /// </summary>
    public float musicVolumeReduce = 0.5f;

    /// <summary>
    /// Объект музыкальной темы на сцене.
    /// </summary>
    public GameObject musicTheme;

    /// <summary>
    /// Громкость музыки.
    /// </summary>
    AudioSource music;

    /// <summary>
    /// Звук НЛО.
    /// </summary>
    private AudioSource nloSound;
    #endregion

    /// <summary>
    /// Начальная инициализация атрибутов. Включение ускарения движения.
    /// </summary>
    void Start()
    {
        currentSpeed = initialSpeed;
        accTime = Time.time;

        _player = GameObject.Find("Player");
        plHandle = _player.GetComponent<PlayerHandler>();

        initialPos = transform.position;
        sm = GameObject.Find("gameLayer").GetComponent<ScreenshotManager>();
        nloSound = GetComponent<AudioSource>();

        if (musicTheme != null)
        {
            music = musicTheme.GetComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Алгоритм перемещения НЛО. В зависимости от состояния, реализует одно из двух: передвижение корабля или поднятие игрока в воздух.
    /// </summary>
    void FixedUpdate()
    {
        if (!catTaken)
        {
            // Adds acceleration at most once per second. Going from 0.01 to 0.05 in steps of 0.001
            // takes about 40 seconds, and the last step may pass maxSpeed.
            if (Time.time - accTime > 1 && currentSpeed < maxSpeed)
            {
                currentSpeed += acceleration;
                accTime = Time.time;
            }

            if (transform.position.x > _player.transform.position.x + 10)
            {
                // Keeps the UFO between 20 behind and 10 ahead of the player. With the player at 0
                // and the UFO at 11, it goes to -89 and the next check clamps it to -20 in the
                // same step.
                transform.position = new Vector3(transform.position.x - 100, transform.position.y, transform.position.z);
            }

            if (transform.position.x < _player.transform.position.x - 20)
            {
                transform.position = new Vector3(_player.transform.position.x - 20, transform.position.y, transform.position.z);
            }

            Vector3 newPos = transform.position + Vector3.right * currentSpeed;

            RaycastHit2D rayHit;
            if (!plHandle.IsDead)
            {
                // Ground within 5 units ahead, straight or slightly downward from just below the
                // centre, makes the UFO climb at twice the speed.
                Vector2 linePos = new Vector2(transform.position.x, transform.position.y - 0.5f);
                rayHit = Physics2D.Raycast(linePos, new Vector2(1, 0), 5, groundLayer);
                if (rayHit.collider == null)
                {
                    rayHit = Physics2D.Raycast(linePos, new Vector2(1, -0.25f), 5, groundLayer);
                    if (rayHit.collider == null)
                    {
                        // The aim is deltaY above the player, with a ±0.1 band. For deltaY 0.5 and
                        // the player at y 2, it rises below 2.6 and sinks above 2.4. In between,
                        // both apply and cancel.
                        if (transform.position.y - 0.1f - deltaY < _player.transform.position.y)
                        {
                            newPos += Vector3.up * currentSpeed;
                        }

                        if (transform.position.y + 0.1f - deltaY > _player.transform.position.y)
                        {
                            // It descends only above minY and when no ground lies within 3 units
                            // forward-down or 2 units back-down.
                            if (transform.position.y > minY)
                            {
                                rayHit = Physics2D.Raycast(transform.position, new Vector2(1, -1), 3, groundLayer);
                                if (rayHit.collider == null)
                                {
                                    rayHit = Physics2D.Raycast(transform.position, new Vector2(-1, -1), 2, groundLayer);
                                    if (rayHit.collider == null)
                                    {
                                        newPos -= Vector3.up * currentSpeed;
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        newPos += Vector3.up * currentSpeed * 2;
                    }
                }
                else
                {
                    newPos += Vector3.up * currentSpeed * 2;
                }
            }
            else
            {
                // After the player dies, the UFO only rises.
                newPos += Vector3.up * currentSpeed;
            }

            // A smooth time of zero moves to newPos with practically no lag.
            transform.position = Vector3.SmoothDamp(transform.position, newPos, ref _currentVelocity, 0f);
        }
        else
        {
            // One screenshot per capture.
            if (!prevTake)
            {
                sm.DelayedScreenshot(0.4f);
                prevTake = true;
            }
            // Lifts the player takeAwaySpeed units per physics step until the player is dead.
            _player.transform.position += Vector3.up * takeAwaySpeed;
            if (plHandle.IsDead)
            {
                catTaken = false;
            }
        }
    }

    /// <summary>
    /// Захват игрока. Активация получения достижения.
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !plHandle.isCatotonic)
        {
            // isCatotonic blocks repeat captures here and bonus pickups in CrateScript.
            plHandle.isCatotonic = true;
            catTaken = true;
            PlayGamesActivator.unlockGoneWithUFO();
        }
    }
    #region Утилитные методы
    /// <summary>
    /// Освобождение игрока.
    /// </summary>
    public void releaseCat()
    {
        catTaken = false;
        prevTake = false;
    }

    /// <summary>
    /// Прорисовка НЛО в изначальной точке.
    /// </summary>
    public void spawn()
    {
        transform.position = initialPos;
        releaseCat();
        // accTime is not reset, so the next speed increase can come sooner than one second.
        currentSpeed = initialSpeed;
    }
    #endregion
    #region Обработка мостоположения НЛО. Звук и музыка.
    /// <summary>
    /// Включения воспроизведения звука при показе НЛО. 
    /// </summary>
    void OnBecameVisible()
    {
        nloSound.enabled = true;
        if (music != null)
        {
            // The visibility callbacks alternate, so each reduction is undone when the UFO leaves
            // the screen.
            music.volume -= musicVolumeReduce;
        }
    }

    /// <summary>
    /// Остановка воспроизведения звука при ухода НЛО за пределы экрана.
    /// </summary>
    void OnBecameInvisible()
    {
        nloSound.enabled = false;
        if (music != null)
        {
            music.volume += musicVolumeReduce;
        }
    }
    #endregion
    #region Свойства
    public float CurrentSpeed
    {
        get
        {
            return currentSpeed;
        }
        set
        {
            currentSpeed = value;
        }
    }

    /// <summary>
    /// Time of the last speed increase. It is set in Start.
    /// </summary>
    float accTime;
    #endregion

}
