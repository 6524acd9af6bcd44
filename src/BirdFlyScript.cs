using UnityEngine;

/// <summary>
/// Реализует управление поведением птицы.
/// </summary>
public class BirdFlyScript : MonoBehaviour
{
    #region Атрибуты
    /// <summary>
    /// Вектор скорости птицы.
    /// </summary>
    public Vector2 birdSpeed;

    /// <summary>
    /// Счетчик.
    /// </summary>
    ScoreHandler scHandle;

    /// <summary>
    /// Возможность движения птицы.
    /// </summary>
    bool isVisible = false;

    /// <summary>
    /// Иконка монет.
    /// </summary>
    GameObject uiCoins;

    /// <summary>
    /// Количество монет.
    /// </summary>
    private int coinsAmount = 1;

    /// <summary>
    /// Массив для монет
    /// </summary>
    GameObject[] coinCarriers = new GameObject[10];
    #endregion

    /// <summary>
    /// Инициализация предварительных ссылок.
    /// </summary>
    void Start()
    {
        // Ten coin carriers are created once and reused on every hit.
        scHandle = GameObject.Find("Player").GetComponent<ScoreHandler>();
        uiCoins = GameObject.Find("coinsImage");

        for (int i = 0; i < 10; i++)
        {
            GameObject bcr = Instantiate(Resources.Load("Crates/coinCarrier", typeof(GameObject))) as GameObject;
            bcr.GetComponent<BonusCarrier>().bonusTarget = uiCoins;
            bcr.SetActive(false);
            coinCarriers[i] = bcr;
        }
    }

    /// <summary>
    /// Движение птицы с заданными коэффициентами.
    /// </summary>
    void FixedUpdate()
    {
        // Moves only while on screen. Speed is per physics step, not scaled by time.
        if (isVisible)
        {
            transform.position += new Vector3(birdSpeed.x, birdSpeed.y, 0);
        }
    }

    /// <summary>
    /// Столкновение птицы с игроком. Пересымление "за экран", запуск анимации и зачисление монет.
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // Needs two AudioSources: the first is stopped and the second played on pickup.
            GetComponents<AudioSource>()[0].Stop();
            GetComponents<AudioSource>()[1].Play();

            // coinsAmount is the multiplier set by the chicken. 1 coin with CoinKoeff 2 credits 2.
            int factCoins = coinsAmount * scHandle.CoinKoeff;
            scHandle.Coins += factCoins;

            // Each credited coin lights one pooled carrier, starting at slot 0. A carrier still in
            // flight restarts from the bird.
            for (int i = 0; i < factCoins; i++)
            {
                coinCarriers[i].SetActive(true);
                coinCarriers[i].transform.position = new Vector3(transform.position.x + Random.Range(-0.75f, 0.75f), transform.position.y + Random.Range(0.0f, 0.75f), transform.position.z);
                coinCarriers[i].GetComponent<BonusCarrier>().lerp = true;
            }

            // The bird is moved 10 units left instead of being destroyed, so the same object can
            // be hit again.
            transform.position += Vector3.right * -10;
        }
    }

    /// <summary>
    /// Установка значения монет.
    /// </summary>
    /// <param name="amount"></param>
    public void increaseCoins(int amount)
    {
        // Replaces the value rather than adding to it, so repeated chickens do not stack.
        coinsAmount = amount;
    }

    /// <summary>
    /// Сброс монет.
    /// </summary>
    public void resetCoins()
    {
        coinsAmount = 1;
    }

    /// <summary>
    /// Птицу можно двигать.
    /// </summary>
    void OnBecameVisible()
    {
        isVisible = true;
    }

    /// <summary>
    /// Птицу нельзя двигать.
    /// </summary>
    void OnBecameInvisible()
    {
        isVisible = false;
    }
}
