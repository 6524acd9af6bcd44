using UnityEngine;

/// <summary>
/// Управляет размещением бонусов.
/// </summary>
public class CrateManager : MonoBehaviour
{
    /// <summary>
    /// Число бонусов.
    /// </summary>
    public int maxCrateCount = 10;

    /// <summary>
    /// Массив бонусов в игре.
    /// </summary>
    private CrateScript[] crateArray;

    /// <summary>
    /// текущее число элементов в массиве бонусов.
    /// </summary>
    private int factArraySize;

    /// <summary>
    /// Индекс следующего бонуса.
    /// </summary>
    private int nextCrate = 0;

    /// <summary>
    /// Таймаут размещения бонуса.
    /// </summary>
    public float reloadTime;

    /// <summary>
    /// Метка времени при проверке необходимости размещения бонуса.
    /// </summary>
    private float lastTime;

    /// <summary>
    /// Инициализация массива бонусов и запоминание времени.
    /// </summary>
    void Start()
    {
        crateArray = new CrateScript[maxCrateCount];
        factArraySize = 0;

        foreach (GameObject theCrate in GameObject.FindGameObjectsWithTag("Crate"))
        {
            // Crates beyond maxCrateCount are ignored. FindGameObjectsWithTag returns only active
            // objects.
            if (factArraySize < maxCrateCount)
            {
                crateArray[factArraySize] = theCrate.GetComponent<CrateScript>();
                factArraySize++;
            }
        }

        lastTime = Time.time;
    }

    /// <summary>
    /// Проверка необходимости пересоздания бонусов/
    /// </summary>
    void LateUpdate()
    {
        // After reloadTime has passed, one crate is tried per frame in turn. lastTime moves only
        // on a successful placement, so a refusal retries the next crate on the following frame.
        if (Time.time - lastTime > reloadTime)
        {
            if (!crateArray[nextCrate].inPlay)
            {
                if (crateArray[nextCrate].placeCrate())
                {
                    lastTime = Time.time;
                }
            }
            nextCrate++;
            if (nextCrate >= factArraySize)
            { //Возвращаемся назад по очереди
                nextCrate = 0;
            }
        }
    }

    /// <summary>
    /// Отлов элементов бонусов, вышедих за границы.
    /// </summary>
    public void FreeCrates()
    {
        for (int i = 0; i < factArraySize; i++)
        {
            // Makes every crate eligible again. placeCrate still applies the visibility, respawn
            // interval and tile checks.
            crateArray[i].inPlay = false;
        }
    }
}
