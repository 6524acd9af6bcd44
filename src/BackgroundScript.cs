using UnityEngine;

/// <summary>
/// Реализует перерендеринг фона за границей видимости игрока.
/// </summary>
public class BackgroundScript : MonoBehaviour
{
    #region Атрибуты
    /// <summary>
    /// Позиция игрока.
    /// </summary>
    public Transform target;

    /// <summary>
    /// Генератор поверхности.
    /// </summary>
    LevelCreatorBase lvcBase;

    /// <summary>
    /// Сдвиг при жевом фоне.
    /// </summary>
    public float moveValue = 40.96f;
    #endregion

    /// <summary>
    /// Запоминание генератора поверхности.
    /// </summary>
    protected void Start()
    {
        // target must carry a LevelCreatorBase; FixedUpdate reads its outofbounceX every step.
        lvcBase = target.GetComponent<LevelCreatorBase>();
    }

    /// <summary>
    /// Слежение за положением игрока относительно крайней точки перерендеринга.
    /// </summary>
    void FixedUpdate()
    {
        // The check point sits a quarter of moveValue right of this piece. With the default 40.96
        // that is 10.24 units, so x = 0 is checked at 10.24.
        float checkPos = transform.position.x + moveValue / 4;

        // At most one shift per physics step, so a piece far behind the bound catches up over
        // several steps.
        if (checkPos < lvcBase.outofbounceX)
        {
            transform.position = new Vector3(transform.position.x + moveValue, transform.position.y, transform.position.z);
            // Runs after the move, so overrides see the new position.
            OnBackgroundReplacement();
        }
    }

    protected virtual void OnBackgroundReplacement() { }
}
