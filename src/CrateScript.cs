using UnityEngine;

/// <summary>
/// Отвечает за поведение бонусов.
/// </summary>
public class CrateScript : MonoBehaviour
{
    #region Атрибуты
    /// <summary>
    /// Время между появлением бонусов
    /// </summary>
    public int minRespawnInterval = 2;

    /// <summary>
    /// Минимальная высота над поверхностью.
    /// </summary>
    public float minHeightInterval = 2.5f;

    /// <summary>
    /// Максимальная высота над поверхностью.
    /// </summary>
    public float maxHeightInterval = 4;

    /// <summary>
    /// Высота парения надо поверхностью.
    /// </summary>
    public float hoveringDelta = 0.1f;

    /// <summary>
    /// Максимальная высота парения.
    /// </summary>
    private float maxY;

    /// <summary>
    /// Минимальная высота парения.
    /// </summary>
    private float minY;

    /// <summary>
    /// Направление движения при парении.
    /// </summary>
    private int direction = 1;

    /// <summary>
    /// Время появления предыдущего бонуса.
    /// </summary>
    private float lastRespawnTime;

    /// <summary>
    /// Возможность размещения в воздухе.
    /// </summary>
    public bool canPlacedInAir = true;

    /// <summary>
    /// Состояние бонуса.
    /// </summary>
    [HideInInspector]
    public bool inPlay = true;

    /// <summary>
    /// Видимость бонуса.
    /// </summary>
    private bool isVisible;

    /// <summary>
    /// Счетчик.
    /// </summary>
    protected ScoreHandler scHandle;

    /// <summary>
    /// Число даваемой энергии.
    /// </summary>
    public int bonusEnergy;

    /// <summary>
	/// Число даваемой скорости.
	/// </summary>
    public float bonusSpeed;

    /// <summary>
    /// Число даваемых монет.
    /// </summary>
    public int bonusCoins;

    /// <summary>
    /// Дается ли воздушный шар.
    /// </summary>
    public bool bonusBallons;

    /// <summary>
    /// Выпускается ли птица.
    /// </summary>
    public bool bonusBird;

    /// <summary>
    /// Обработчик столновения с игроком.
    /// </summary>
    protected PlayerHandler plHandle;

    /// <summary>
    /// Ссылка на игрока.
    /// </summary>
    protected Transform player;

    /// <summary>
    /// Дистанция между игроком и воздушным шаром.
    /// </summary>
    public float flyerDelta = 0.5f;

    /// <summary>
    /// Генератор поверхности.
    /// </summary>
    private LevelCreatorBase lcb;

    /// <summary>
    /// Координаты тайлов.
    /// </summary>
    private GameObject tmpTile;

    /// <summary>
    /// Объект воздушного шара.
    /// </summary>
    public GameObject ballons;

    /// <summary>
    /// Обработчик воздушного шара.
    /// </summary>
    private BalloonScript ballonHandler;

    /// <summary>
    /// Ссылка на объект птицы.
    /// </summary>
    public GameObject flyingBird;

    /// <summary>
    /// Массив объектов для энергии.
    /// </summary>
    GameObject[] energyCarriers = new GameObject[10];

    /// <summary>
    /// Массив объектов для монет.
    /// </summary>
    GameObject[] coinCarriers = new GameObject[25];

    /// <summary>
    /// Иконка энергии.
    /// </summary>
    GameObject uiEnergy;

    /// <summary>
    /// Иконка монет.
    /// </summary>
    GameObject uiCoins;

    /// <summary>
    /// Объект изменения скорости.
    /// </summary>
    GameObject bonusAffector;

    /// <summary>
    /// Возможность запустить анимацию сгорания (фейерверка).
    /// </summary>
    private Animator affectorAnim;

    /// <summary>
    /// Тригер вызова анимации сгорания (фейерверка).
    /// </summary>
    private int _onceTrigger = Animator.StringToHash("onceTrigger");

    /// <summary>
    /// Звуковой контроллер бонуса.
    /// </summary>
    private AudioSource bonusSound;
    #endregion

    /// <summary>
    /// Первоначальная инициализация атрибутов.
    /// </summary>
    protected void Start()
    {
        // The first hover bounds come from the scene position. placeCrate recomputes them.
        setHovering();

        scHandle = GameObject.Find("Player").GetComponent<ScoreHandler>();
        plHandle = GameObject.Find("Player").GetComponent<PlayerHandler>();
        player = GameObject.Find("Player").transform;
        lcb = GameObject.Find("Main Camera").GetComponent<LevelCreatorBase>();
        lastRespawnTime = Time.time;

        if (ballons != null)
        {
            ballonHandler = ballons.GetComponent<BalloonScript>();
        }

        if (bonusEnergy > 0)
        {
            uiEnergy = GameObject.Find("energyImage");
            // The energy pool always has 10 carriers. It is created only when the crate gives
            // energy.
            for (int i = 0; i < 10; i++)
            {
                GameObject bcr = Instantiate(Resources.Load("Crates/energyCarrier", typeof(GameObject))) as GameObject;
                bcr.GetComponent<BonusCarrier>().bonusTarget = uiEnergy;
                bcr.SetActive(false);
                energyCarriers[i] = bcr;
            }
        }

        if (bonusCoins > 0)
        {
            uiCoins = GameObject.Find("coinsImage");
            // The coin pool holds min(bonusCoins, 25) carriers. The remaining slots stay null.
            for (int i = 0; i < bonusCoins; i++)
            {
                if (i < 25)
                {
                    GameObject bcr = Instantiate(Resources.Load("Crates/coinCarrier", typeof(GameObject))) as GameObject;
                    bcr.GetComponent<BonusCarrier>().bonusTarget = uiCoins;
                    bcr.SetActive(false);
                    coinCarriers[i] = bcr;
                }
            }
        }

        if (bonusSpeed != 0)
        {
            if (bonusSpeed > 0)
            {
                // The sign of bonusSpeed picks the effect: a positive value uses the fast one, a
                // negative value the slow one.
                bonusAffector = Instantiate(Resources.Load("Crates/fastAffector", typeof(GameObject))) as GameObject;
            }
            else
            {
                bonusAffector = Instantiate(Resources.Load("Crates/slowAffector", typeof(GameObject))) as GameObject;
            }

            affectorAnim = bonusAffector.GetComponent<Animator>();
            bonusAffector.SetActive(false);
        }

        bonusSound = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Парение в воздухе.
    /// </summary>
    void FixedUpdate()
    {
        if (hoveringDelta > 0 && isVisible)
        {
            // Assigning a Vector2 sets z to 0. The crate moves 0.005 per step, so with
            // hoveringDelta 0.1 one sweep of 0.2 takes 40 steps.
            transform.position = new Vector2(transform.position.x, (transform.position.y + direction * 0.005f));

            if (transform.position.y > maxY)
            {
                direction = -1;
            }

            if (transform.position.y < minY)
            {
                direction = 1;
            }
        }
    }

    /// <summary>
    /// Обработка получения бонуса игроком. Деактивация.
    /// </summary>
    /// <param name="other"></param>
    protected void OnTriggerEnter2D(Collider2D other)
    {
        // A dead or captured player collects nothing. NLOHandler sets isCatotonic on capture.
        if(other.tag == "Player" && !plHandle.IsDead && !plHandle.isCatotonic)
        {
            // Set first so CrateManager skips this crate from now on.
            inPlay = false;

            if (bonusSound != null)
            {
                bonusSound.Play();
            }

            //calculate bonus factors
            int energyFactor = bonusEnergy * scHandle.EnergyKoeff;
            scHandle.Energy += energyFactor;
            int coinsFactor = bonusCoins * scHandle.CoinKoeff;
            scHandle.Coins += coinsFactor;
            // Half of bonusSpeed goes to the minimum and all of it to the maximum. bonusSpeed 2
            // gives +1, +2 and increaseSpeed(10). With -2 the minimum drops by 1 but is clamped at
            // 0.
            plHandle.minXVelocity += bonusSpeed / 2;
            if (plHandle.minXVelocity < 0)
            { //На замедлении будем возвращать назад, а не останавливать(!)
                plHandle.minXVelocity = 0;
            }
            plHandle.maxVelocity += new Vector2(bonusSpeed, 0);
            plHandle.increaseSpeed(bonusSpeed * 5);

            if (bonusSpeed != 0 && affectorAnim != null && bonusAffector != null)
            {
                bonusAffector.SetActive(true);
                bonusAffector.transform.position = transform.position;

                affectorAnim.SetTrigger(_onceTrigger);
            }

            if (bonusBallons)
            {
                // Requires ballons to be assigned whenever bonusBallons is set.
                ballons.transform.position = new Vector3(player.position.x, player.position.y + flyerDelta, ballons.transform.position.z);
                ballonHandler.Activate();
            }

            if (bonusBird)
            {
                // Moves the bird to the crate and plays the bird's first AudioSource.
                flyingBird.transform.position = new Vector3(transform.position.x, transform.position.y, flyingBird.transform.position.z);
                flyingBird.GetComponents<AudioSource>()[0].Play();
            }

            //show energy
            int limit = energyFactor;
            // The display is capped by the pool size. The amount credited above is not capped.
            if (energyCarriers.Length < limit)
            {
                limit = energyCarriers.Length;
            }
            for (int i = 0; i < limit; i++)
            {
                if (energyCarriers[i] != null)
                {
                    energyCarriers[i].SetActive(true);
                    energyCarriers[i].transform.position = new Vector3(transform.position.x + Random.Range(-0.75f, 0.75f), transform.position.y + Random.Range(0.0f, 0.75f), transform.position.z);
                    energyCarriers[i].GetComponent<BonusCarrier>().lerp = true;
                }
            }

            //show coins
            limit = coinsFactor;
            if (coinCarriers.Length < limit)
            {
                limit = coinCarriers.Length;
            }
            for (int i = 0; i < limit; i++)
            {
                // Null slots are skipped. With bonusCoins 3 and CoinKoeff 2, 6 coins are credited
                // but only 3 carriers fly.
                if (coinCarriers[i] != null)
                {
                    coinCarriers[i].SetActive(true);
                    coinCarriers[i].transform.position = new Vector3(transform.position.x + Random.Range(-0.75f, 0.75f), transform.position.y + Random.Range(0.0f, 0.75f), transform.position.z);
                    coinCarriers[i].GetComponent<BonusCarrier>().lerp = true;
                }
            }
            // The crate is moved out of view instead of being disabled. placeCrate brings it back.
            transform.position += new Vector3(-10, 30, 0);
        }
    }

    /// <summary>
    /// Установка пределов парения.
    /// </summary>
    void setHovering()
    {
        // The range is centred on the current y. Call this again after any move, or the crate
        // drifts back toward the old band.
        maxY = transform.position.y + hoveringDelta;
        minY = transform.position.y - hoveringDelta;
    }

    /// <summary>
    /// Активация бонуса.
    /// Деактивация, если бонус и так виден/активен (или был активен).
    /// </summary>
    /// <returns></returns>
    public bool placeCrate()
    {
        //кубик уже на экране
        if (isVisible || inPlay)
        {
            return false;
        }

        //кубик был недавно
        if (Time.time - lastRespawnTime < minRespawnInterval)
        {
            return false;
        }

        // After a "right" or "blank" tile, only crates allowed in the air are placed.
        if ("right".Equals(lcb.lastTile) || "blank".Equals(lcb.lastTile))
        {
            if (!canPlacedInAir)
            {
                return false;
            }
        }

        inPlay = true; //уже активен
        float crateH = Random.Range(minHeightInterval, maxHeightInterval); //на какой высоте над полом

        //Получение координат тайла
        tmpTile = lcb.tilePos;
        // x falls within one unit right of the tile, and y at minHeightInterval to
        // maxHeightInterval above it.
        transform.position = new Vector3(tmpTile.transform.position.x + Random.Range(0.0f, 1), tmpTile.transform.position.y + crateH, transform.position.z);
        setHovering();

        lastRespawnTime = Time.time;
        return true;
    }

    /// <summary>
    /// Бонус виден. Запрет активации извне.
    /// </summary>
    void OnBecameVisible()
    {
        isVisible = true;
    }

    /// <summary>
    /// Бонус невиден.
    /// </summary>
    void OnBecameInvisible()
    {
        isVisible = false;
    }
}
