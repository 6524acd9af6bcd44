using UnityEngine;

/// <summary>
/// Реализует перемещение объекта по оси OX.
/// </summary>
public class HorizontalMover : MonoBehaviour
{
    /// <summary>
    /// Расстояние на шаг перемещения по оси OX.
    /// </summary>
    public float xSpeed = 1;

    /// <summary>
    /// Смещение объекта на определенный шаг.
    /// </summary>
    void FixedUpdate()
    {
        // Moves xSpeed/100 per physics step, not scaled by time.
        transform.position += new Vector3(xSpeed / 100, 0, 0);
    }
}
