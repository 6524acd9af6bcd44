using UnityEngine;

/// <summary>
/// Простейшая обработка коллизии
/// </summary>
public class CrateSimplePhysics : MonoBehaviour
{
    /// <summary>
    /// Слой с поверхностью.
    /// </summary>
    public LayerMask groundLayer;
    
    /// <summary>
    /// Коллайдер поверхности.
    /// </summary>
    Collider2D[] GroundOverlap;

    /// <summary>
    /// На поверхности - нет.
    /// </summary>
    private bool grounded;

    /// <summary>
    /// Радиус пересечений.
    /// </summary>
    public float checkGroundRadius = 0.2f;

    /// <summary>
    /// Смещение постоянного падения.
    /// </summary>
    public float downSpeed = 1;

    /// <summary>
    /// Запоминание коллайдера поверхности.
    /// </summary>
    void Start()
    {
        GroundOverlap = new Collider2D[25];
    }

    /// <summary>
    /// Если нет поверхности, то объект смещается вниз.
    /// </summary>
    void FixedUpdate()
    {
        // Only the count is used. The 25-slot buffer is reused to avoid allocations.
        if (Physics2D.OverlapCircleNonAlloc(transform.position, checkGroundRadius, GroundOverlap, groundLayer) > 0)
        {   //Объект на поверхности
            grounded = true;
        }
        else
        {
            grounded = false;
        }
        
        if(!grounded)
        {
            // Falls downSpeed/100 per physics step until the circle touches groundLayer. With the
            // default 1, that is 0.01 per step.
            transform.position += new Vector3(0, downSpeed / -100, 0);
        }
    }
}
