/*
 * Adds city rules to the building generator. It records the starting local positions of three
 * background layers and restores them on reload. It widens the blank gaps between buildings as the
 * player's points grow, and keeps the height flat below 25 points. On reload, the gap sizes return
 * to their start values and every "Breeder" object is moved to the main camera's height.
 */
using UnityEngine;

public class LevelCreatorCity : LevelCreatorBase
{
    public Transform farBackLayer;
    private Vector3[] farBacksPos;
    public Transform nearBackLayer;
    private Vector3[] nearBacksPos;
    public Transform fogLayer;
    private Vector3[] fogsPos;

    ScoreHandler scHandle;

    int rescBlankSizeMin = 0;
    int rescBlankSizeMax = 0;

    /// <summary>
    /// base.Start runs first, so the opening level is built before the gap sizes below are set.
    /// </summary>
    protected void Start()
    {
        base.Start();

        // The arrays are sized to the child counts at Start, and moveBackgroundsToStart indexes
        // them by the same child order.
        farBacksPos = new Vector3[farBackLayer.childCount];
        nearBacksPos = new Vector3[nearBackLayer.childCount];
        fogsPos = new Vector3[fogLayer.childCount];
        for (int i = 0; i < farBackLayer.childCount; i++)
        {
            farBacksPos[i] = farBackLayer.GetChild(i).localPosition;
        }
        for (int i = 0; i < nearBackLayer.childCount; i++)
        {
            nearBacksPos[i] = nearBackLayer.GetChild(i).localPosition;
        }
        for (int i = 0; i < fogLayer.childCount; i++)
        {
            fogsPos[i] = fogLayer.GetChild(i).localPosition;
        }

        // Gaps start at exactly one blank because blankSizeMax is exclusive. The resc fields keep
        // these values for additionalReloadReset.
        blankSizeMin = 1;
        blankSizeMax = 2;
        rescBlankSizeMin = 1;
        rescBlankSizeMax = 2;
        scHandle = GameObject.Find("Player").GetComponent<ScoreHandler>();
    }

    protected override void moveBackgroundsToStart()
    {
        for (int i = 0; i < farBackLayer.childCount; i++)
        {
            farBackLayer.GetChild(i).localPosition = farBacksPos[i];
        }
        for (int i = 0; i < nearBackLayer.childCount; i++)
        {
            nearBackLayer.GetChild(i).localPosition = nearBacksPos[i];
        }
        for (int i = 0; i < fogLayer.childCount; i++)
        {
            fogLayer.GetChild(i).localPosition = fogsPos[i];
        }
    }

    override protected void changeLevelPresets()
    {
        // The base rolls a height change, which is undone while Points is under 25.
        int oldHLevel = this.heightLevel;
        int pointsStep = 5;

        base.changeLevelPresets();
        if (scHandle.Points < 25)
        {
            this.heightLevel = oldHLevel;
        }

        // The thresholds are multiples of pointsStep, and each one only raises a bound, which
        // takes effect at the next gap. Example: 60 points passes 25 and 50, giving min 2 and max
        // 3, so gaps are two blanks. Above 550 points, gaps are 6 or 7 blanks.
        if (scHandle.Points > 5 * pointsStep)
        {
            this.blankSizeMax = 3;
        }

        if (scHandle.Points > 10 * pointsStep)
        {
            this.blankSizeMin = 2;
        }

        if (scHandle.Points > 15 * pointsStep)
        {
            this.blankSizeMax = 4;
        }

        if (scHandle.Points > 20 * pointsStep)
        {
            this.blankSizeMin = 3;
        }

        if (scHandle.Points > 25 * pointsStep)
        {
            this.blankSizeMax = 5;
        }

        if (scHandle.Points > 35 * pointsStep)
        {
            this.blankSizeMin = 4;
        }

        if (scHandle.Points > 45 * pointsStep)
        {
            this.blankSizeMax = 6;
        }

        if (scHandle.Points > 55 * pointsStep)
        {
            this.blankSizeMin = 5;
        }

        if (scHandle.Points > 75 * pointsStep)
        {
            this.blankSizeMax = 7;
        }

        if (scHandle.Points > 95 * pointsStep)
        {
            this.blankSizeMin = 6;
        }

        if (scHandle.Points > 110 * pointsStep)
        {
            this.blankSizeMax = 8;
        }
    }

    protected override void additionalReloadReset()
    {
        // Restores the gap sizes recorded in Start.
        this.blankSizeMin = rescBlankSizeMin;
        this.blankSizeMax = rescBlankSizeMax;

        var allBreeders = GameObject.FindGameObjectsWithTag("Breeder");
        foreach (var breeder in allBreeders)
        {
            // Keeps each breeder's x and z and takes only the main camera's y.
            breeder.transform.position = new Vector3(breeder.transform.position.x, Camera.main.transform.position.y, breeder.transform.position.z);
        }
    }
}
