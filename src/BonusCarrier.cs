using UnityEngine;

/// <summary>
/// Отвечает за летающие кубики бонусов в игре.
/// </summary>
public class BonusCarrier : MonoBehaviour
{
    /// <summary>
    /// Данное значение изменяет скорость кубика.
    /// </summary>
    public float speedKoeff = 0.25f;

    /// <summary>
    /// Бонус. Так как некоторые бонусы дают множителя.
    /// </summary>
    public GameObject bonusTarget;

    /// <summary>
    /// Применяется для протоколирования положения кубика.
    /// </summary>
    private Vector3 curTargetPos;

    /// <summary>
    /// Возможность посылать триггер аниматора.
    /// </summary>
    private Animator uiAnim;

    /// <summary>
    /// Движение кубика.
    /// </summary>
    public bool lerp = true;

    /// <summary>
    /// Тригер активации анимации сгорания (фейерверка).
    /// </summary>
    private int _onceTrigger = Animator.StringToHash("onceTrigger");
    
    /// <summary>
    /// Запоминание таргета для конвергенции.
    /// </summary>
    protected virtual void Start()
    {
        // bonusTarget must be set before the carrier is first activated. The spawners set it right
        // after Instantiate and then deactivate the carrier, so Start runs only on first use with
        // the target in place.
        uiAnim = bonusTarget.GetComponent<Animator>();
    }

    /// <summary>
    /// Движение кубика. После достижения цели кубик хлопает (сперва лерп - потом хлоп!)
    /// </summary>
    void Update()
    {
        if (lerp)
        {
            // Keeps the carrier's own z and follows the icon as it moves.
            curTargetPos = new Vector3(bonusTarget.transform.position.x, bonusTarget.transform.position.y, transform.position.z);
            // Moves at most speedKoeff units per frame, independent of frame time.
            transform.position = Vector3.MoveTowards(transform.position, curTargetPos, speedKoeff);
            if (Vector3.Distance(transform.position, curTargetPos) < 0.25f)
            {
                // Cleared before deactivation. The spawner sets lerp again when it reuses the
                // carrier.
                lerp = false;
                if (uiAnim != null)
                {
                    uiAnim.SetTrigger(_onceTrigger);
                }
                gameObject.SetActive(false);
                OnVanish();
            }
        }
    }

    /// <summary>
    /// Вызывается когда бонус достигает цели обработки.
    /// </summary>
    protected virtual void OnVanish() { }
}
