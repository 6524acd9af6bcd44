using UnityEngine;

/// <summary>
/// Класс активации воздушного шара для игрока.
/// </summary>
public class BalloonScript : MonoBehaviour
{
    #region Атрибуты
    /// <summary>
    /// Скорость сдвига по оси абцисс при активации шара.
    /// </summary>
    public float speedX = 2;

    /// <summary>
    /// Снижение гравитации воздушного шара при активации
    /// </summary>
    public float gravityReduce = 0.0001f;

    /// <summary>
    /// Цель для шара
    /// </summary>
    private Rigidbody2D _rigidbody;

    /// <summary>
    /// Соединенния игрока и шара.
    /// </summary>
    private DistanceJoint2D[] _distJoints;

    /// <summary>
    /// Состояние.
    /// </summary>
    [HideInInspector]
    public bool isConnected;

    /// <summary>
    /// Начальная гравитация.
    /// </summary>
    private float initGravityScale;

    /// <summary>
    /// Основная камера.
    /// </summary>
    private Camera mainCamera;

    /// <summary>
    /// Начальный масштаб камеры.
    /// </summary>
	private float initCameraSize;

    /// <summary>
    /// Возможность отдалить камеру.
    /// </summary>
    private bool rescaleCamera;

    /// <summary>
    /// Слой тумана.
    /// </summary>
	private Transform fogLayer;

    /// <summary>
    /// Начальное положение слоя тумана.
    /// </summary>
	private float initFogLayerZ;

    /// <summary>
    /// Коллизия шара.
    /// </summary>
    private BoxCollider2D _collider;

    /// <summary>
    /// Необходимый масштаб для активации воздушнго шара.
    /// </summary>
    public float flyCameraSize = 3.33f;

    /// <summary>
    /// Возможность убрать туман (для больших воздушных шаров).
    /// </summary>
	public bool hideFogLayer = true;
    #endregion

    /// <summary>
    /// Инициализация начальных значений.
    /// </summary>
    void Start()
    {
        // Activate and Deactivate index the first two DistanceJoint2D components, so the object
        // needs at least two.
        _rigidbody = GetComponent<Rigidbody2D>();
        _distJoints = GetComponents<DistanceJoint2D>();
        _collider = GetComponent<BoxCollider2D>();

        initGravityScale = _rigidbody.gravityScale;
        mainCamera = Camera.main;
        initCameraSize = mainCamera.orthographicSize;

        // The fog layer is optional. Without it, fogLayer stays null and the fog steps are
        // skipped.
        if (GameObject.Find("fogLayer") != null)
        {
            fogLayer = GameObject.Find("fogLayer").transform;
            if (fogLayer != null)
            {
                initFogLayerZ = fogLayer.position.z;
            }
        }
    }

    /// <summary>
    /// Перемещение шара и отдаление / приближение камеры.
    /// </summary>
    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the balloon drifts speedX units
        // per second.
        if (isConnected)
        {
            transform.position += new Vector3(speedX * Time.deltaTime, 0, 0);
            // While connected, the gravity scale grows by gravityReduce every step. Activate and
            // Deactivate put back the value read in Start.
            _rigidbody.gravityScale += gravityReduce;
        }

        // rescaleCamera is set by Activate and Deactivate. It clears itself once the target size
        // is reached, so the camera is touched only during a transition.
        if (rescaleCamera)
        {
            if (isConnected)
            {
                if (mainCamera.orthographicSize < flyCameraSize)
                {
                    // Zooms out 0.05 per step and may overshoot flyCameraSize by less than 0.05.
                    // From 3.0 to 3.33 takes 7 steps.
                    mainCamera.orthographicSize += 0.05f;
                }
                else
                {
                    rescaleCamera = false;
                }
            }
            else
            {
                if (mainCamera.orthographicSize > initCameraSize)
                {
                    // Zooms back twice as fast as it zoomed out.
                    mainCamera.orthographicSize -= 0.1f;
                }
                else
                {
                    rescaleCamera = false;

                    // The fog returns only after the zoom-in ends, not at the moment of detaching.
                    if (fogLayer != null && hideFogLayer)
                    {
                        fogLayer.position = new Vector3(fogLayer.position.x, fogLayer.position.y, initFogLayerZ);
                    }  
                }
            }
        }
    }

    /// <summary>
    /// Активация воздушного шара.
    /// </summary>
    public void Activate()
    {
        _distJoints[0].enabled = true;
        _distJoints[1].enabled = true;

        isConnected = true;
        _rigidbody.gravityScale = initGravityScale;
        _rigidbody.velocity = new Vector2(0, 0);
        // Until ActivateCollider runs, the trigger is off, so nothing touched in the first 2
        // seconds can call Deactivate.
        Invoke("ActivateCollider", 2);

        rescaleCamera = true;

        if (fogLayer != null && hideFogLayer)
        {
            // Pushes the fog to z 100 for the flight. The z read in Start is restored after the
            // zoom-in.
            fogLayer.position = new Vector3(fogLayer.position.x, fogLayer.position.y, 100);
        }

        PlayGamesActivator.unlockFlewOver();
    }

    /// <summary>
    /// Деактивация шара.
    /// </summary>
    public void Deactivate()
    {
        _distJoints[0].enabled = false;
        _distJoints[1].enabled = false;
        isConnected = false;
        _rigidbody.gravityScale = initGravityScale;
        _collider.enabled = false;
        rescaleCamera = true;
    }

    /// <summary>
    /// Столкновение с препятствием или бонусом.
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter2D(Collider2D other)
    {
        // Any trigger except these tags detaches the player.
        if (other.tag != "Player" && other.tag != "Crate" && other.tag != "Breeder" && other.tag != "Bird" && other.tag != "Best")
        {
            Deactivate();
        }
    }

    /// <summary>
    /// Активация коллайдера шара (после 2 секунд).
    /// </summary>
    void ActivateCollider()
    {
        _collider.enabled = true;
    }

    /// <summary>
    /// Деактивация захвата.
    /// </summary>
    void OnBecameVisible()
    {
        // Visible: physics moves the balloon again.
        _rigidbody.isKinematic = false;
    }

    /// <summary>
    /// Активация захвата.
    /// </summary>
    void OnBecameInvisible()
    {
        // Off-screen the balloon is kinematic, so gravity and joints stop moving it.
        _rigidbody.isKinematic = true;
    }
}
