using UnityEngine;

public class LevelCreatorAsteroids : LevelCreatorCity
{
    protected override void setMinFollowerLevel(float minValue)
    {
        // Offsets downward by half a floor, unlike the base class, and sets no zero floor, so minY
        // can go negative.
        cameraFollower.minY = minValue - floorHeight / 2.0f;
    }

    protected override void setBlankPattern(string tmpLastTile)
    {
        //do not set new blank pattern
    }
}
