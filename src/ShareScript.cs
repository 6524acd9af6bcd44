/*
 * Saves the latest ScreenshotManager texture as a PNG in persistent storage and, outside the
 * editor, opens the Android share intent with the image, a store link and a subject line. The
 * isProcessing flag stops a second share from starting while one is running.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ShareScript : MonoBehaviour 
{
    private const string APP_GP_URL = "https://play.google.com/store/apps/details?id=ru.taltevan.catrunner";
    private bool isProcessing = false;

    public void share()
    {
       if (!isProcessing)
        {
            StartCoroutine(ShareScreenshot());
        }
        
    } 

    public IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        // Waits for the frame to finish before reading the texture.
        yield return new WaitForEndOfFrame();


        ScreenshotManager sm = GetComponent<ScreenshotManager>();
        Texture2D screenTexture = sm.GetTexture2D();

        // With no screenshot yet, nothing is written or shared.
        if (screenTexture != null)
        {

            byte[] dataToSave =  screenTexture.EncodeToPNG();

            // Names have second resolution, so two shares in the same second write one file.
            string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
            File.WriteAllBytes(destination, dataToSave);

            if (!Application.isEditor)
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), APP_GP_URL);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Look at my result in Cat Runner Game!");

                intentObject.Call<AndroidJavaObject>("setType", "image/png");

                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

                // Hands the intent to Unity's current activity.
                currentActivity.Call("startActivity", intentObject);
            }
        }
        // Reset only after the whole share path, so share can run again next time.
        isProcessing = false;
    }


}
