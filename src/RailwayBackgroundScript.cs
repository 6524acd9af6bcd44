using UnityEngine;

/// <summary>
/// Хранит информацию для электрички.
/// </summary>
public class RailwayBackgroundScript : BackgroundScript
{
    #region Атрибуты
    /// <summary>
    /// Объект бонусов
    /// </summary>
    public GameObject bonus;

    /// <summary>
    /// Текущие координаты бонусов.
    /// </summary>
    Vector3 bonusPos;
    #endregion

    /// <summary>
    /// Инициализация бонусов при стандартной расстановке уровней.
    /// </summary>
    protected new void Start()
    {
        base.Start();
        if (bonus != null)
        {
            // The stored local position is the base spot every shift starts from.
            bonusPos = bonus.transform.localPosition;
        }
    }

    /// <summary>
    /// Расстановка бонусов в нужном месете.
    /// </summary>
    protected override void OnBackgroundReplacement()
    {
        if (bonus != null)
        {
            // Restoring first keeps the 200-unit raise from adding up over shifts.
            bonus.transform.localPosition = bonusPos;

            // The integer Range returns 1 to 99, so 76 to 99 raise the bonus: about 24 in 99
            // shifts.
            if (Random.Range(1, 100) > 75)
            { //Вверх
                bonus.transform.localPosition += new Vector3(0, 200, 0);
            }
        }
    }
}
