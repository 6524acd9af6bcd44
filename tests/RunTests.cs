/*
 * Drives the City level run. Scene loads it and caches the player, camera, killzone and body in
 * fields the cases read. Tap sends a touch of one phase and advances a frame, so its effect is
 * visible on return. The cases cover the wait for the first tap, running speed and score, hops,
 * held jumps and the single air boost, mouse input, pausing, and how the camera and killzone
 * follow the cat.
 */
using UnityEngine;
using Xunit;

public class RunTests : EngineTest
{
    GameObject player, camera, killzone;
    Rigidbody2D body;

    /// <summary>The City with the cat dropped onto its start building, waiting for the first tap.</summary>
    void Scene()
    {
        Load("CityScene");
        player = GameObject.Find("Player");
        camera = Camera.main.gameObject;
        killzone = GameObject.Find("killzone");
        body = player.GetComponent<Rigidbody2D>();
    }

    static void Tap(TouchPhase phase)
    {
        Host.Touch(phase, new Vector2(10, 10));
        // The single frame lets the touch be handled before the caller asserts.
        Host.Frames(1);
    }

    [Fact]
    public void TheCatWaitsForTheFirstTapRunsJumpsHeldAndBoostsOnceInTheAir()
    {
        Scene();
        Host.Frames(1);
        Vector3 at = player.transform.position;
        Host.Frames(20);
        // Before any tap time is stopped and the cat stays put over 20 frames; an ended tap starts
        // the run, shows the pause button and removes "learning".
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, player.transform.position);
        Tap(TouchPhase.Ended);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameObject.Find("pauseButton").activeSelf);
        Assert.Null(GameObject.Find("learning"));

        Host.Seconds(1);
        // After 1 s the run speed lies between 1.5 and 1.5 + 4 × 0.02 = 1.58, and the score equals
        // the rounded x.
        Assert.InRange(body.velocity.x, 1.5f, 1.5f + 4 * 0.02f);
        Assert.Equal(Mathf.RoundToInt(player.transform.position.x), player.GetComponent<ScoreHandler>().Points);

        // A hop adds its 2 to the speed, and the roof's friction takes it back off.
        Tap(TouchPhase.Began);
        Tap(TouchPhase.Ended);
        // 1.5 + 2 = 3.5 right after the hop; the later ranges show the speed falling back to about
        // 1.5 within 1.5 s.
        Assert.Equal(3.5f, body.velocity.x, 0.1f);
        Host.Seconds(0.8f);
        Assert.InRange(body.velocity.x, 2f, 3.3f);
        Host.Seconds(0.7f);
        Assert.InRange(body.velocity.x, 1.4f, 1.6f);

        Tap(TouchPhase.Began);
        Host.Seconds(0.3f);
        Assert.True(player.transform.position.y > 1.3f);
        Assert.True(body.velocity.y > 1f);
        Tap(TouchPhase.Ended);
        // g is one 0.02 s step of gravity at this body's scale; each Tap plus Frames(1) is two
        // steps.
        float vy = body.velocity.y, g = 9.81f * 0.02f * body.gravityScale;
        Tap(TouchPhase.Began);
        Host.Frames(1);
        // The first in-air tap adds 0.2 on top of two steps of gravity; the second adds nothing,
        // leaving vy + 0.2 − 4g, so the boost is given once per flight.
        Assert.Equal(vy + 0.2f - 2 * g, body.velocity.y, 3);
        Tap(TouchPhase.Began);
        Host.Frames(1);
        Assert.Equal(vy + 0.2f - 4 * g, body.velocity.y, 3);
        // None of the balloons has an enabled collider at this point.
        foreach (GameObject balloon in GameObject.FindGameObjectsWithTag("Ballons"))
            Assert.False(balloon.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void AJumpHeldFromTheFirstTapLandsAndTheRunGoesOn()
    {
        Scene();
        Tap(TouchPhase.Began);
        Tap(TouchPhase.Ended);
        Tap(TouchPhase.Began);
        Host.Seconds(0.4f);
        // Holding for 0.4 s before release lifts the cat above y 3.
        Tap(TouchPhase.Ended);
        Assert.True(player.transform.position.y > 3);
        Host.Seconds(2);
        Assert.False(player.GetComponent<PlayerHandler>().IsDead);
        // Two seconds later it is alive and resting on the roof at y 2.29 with no vertical speed.
        Assert.Equal(2.29f, player.transform.position.y, 0.01f);
        Assert.Equal(0f, body.velocity.y);
    }

    [Fact]
    public void ClicksDriveTheGameInTheEditorAndOnADesktopAndThePauseButtonStopsTime()
    {
        Host.Device(false, true);
        Scene();
        Host.Frames(1);
        // Here a mouse release starts the run as a touch's end would, and a press then jumps with
        // an upward speed above 0.9.
        Host.Mouse(Vector3.zero, up: true);
        Host.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Host.Seconds(1);
        Host.Mouse(Vector3.zero, down: true);
        Host.Frames(1);
        Assert.True(body.velocity.y > 0.9f);

        PlayerHandler handler = player.GetComponent<PlayerHandler>();
        // pauseGame toggles: the first call stops time and freezes the cat, the second resumes it
        // and clears GamePaused.
        handler.pauseGame();
        Assert.Equal(0f, Time.timeScale);
        Vector3 at = player.transform.position;
        Host.Seconds(1);
        Assert.Equal(at, player.transform.position);
        handler.pauseGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(handler.GamePaused);

        // A desktop build, out of the editor, lets the tutorial go on a click too.
        Host.Device(false, false);
        Scene();
        Host.Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Host.Mouse(Vector3.zero, up: true);
        Host.Frames(1);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheCameraAndTheKillzoneLookAheadAndKeepAboveTheirFloor()
    {
        Scene();
        Tap(TouchPhase.Ended);
        // The cat is frozen with no minimum speed so that only the camera and killzone move.
        body.isKinematic = true;
        body.velocity = Vector2.zero;
        player.GetComponent<PlayerHandler>().minXVelocity = 0;
        Host.Seconds(5);
        // Moving the cat to y -5 puts it below the camera's minY floor; for 100 frames the camera
        // keeps at or above minY and the killzone at or above minY − 6, within 0.001.
        player.transform.position = new Vector3(1, -5, 0);
        float floor = camera.GetComponent<Camera2DFollow>().minY;
        for (int i = 0; i < 100; i++)
        {
            Host.Frames(1);
            Assert.True(camera.transform.position.y >= floor - 0.001f);
            Assert.True(killzone.transform.position.y >= floor - 6 - 0.001f);
        }
        // Both end up more than 1 unit ahead of the cat on x, and the camera stays at z -11.
        Assert.True(camera.transform.position.x > player.transform.position.x + 1);
        Assert.True(killzone.transform.position.x > player.transform.position.x + 1);
        Assert.Equal(-11f, camera.transform.position.z, 3);
    }
}
