/*
 * Captures the screen to a PNG file and later shows that file on a plane in front of a separate
 * camera. CaptureScreenshot names the file and captures it in a coroutine. DidCaptureScreenshot is
 * raised once the file is stable or the wait has run out. DisplayScreenshot loads the same file
 * onto ScreenshotPlane, and HideScreenshot turns both off and frees the texture. The static
 * ScreenshotFilename links the steps, so a capture must run before a display.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class ScreenshotController : MonoBehaviour
{
    #region Constants
    private const string ScreenshotFilenamePrefix = "DorroTor_P1";
    private const float ScreenshotScalePerunage = 0.736979f;
    private const float ScreenshotYPerunage = 0.049479f;
    #endregion
    
    #region Public Member Variables
    public MeshRenderer ScreenshotPlane;
    public GameObject MainCamera;
    public GameObject ScreenshotCamera;
    #endregion
    
    #region Public Static Member Variables
    /// <summary>
    /// Written by each CaptureScreenshot and read by display, save and sharing, so a new capture
    /// replaces the file all of them use.
    /// </summary>
    public static string ScreenshotFilename;
    #endregion

    #region Events
	public event EventHandler DidCaptureScreenshot = delegate {};
	#endregion
	
	#region Unity Specific
	protected void Start ()
	{
		ScreenshotCamera.active = false;
        ScreenshotPlane.gameObject.active = false;
	}
    #endregion
	
	#region Public Methods
	public void CaptureScreenshot()
	{
		GenerateNewScreenshotName();
		StartCoroutine(DoCaptureScreenshotCoroutine());
	}
	
	public void DisplayScreenshot()
	{
		StartCoroutine(DoApplyScreenshotToPlaneCoroutine());
	}
	
	public void HideScreenshot()
	{
		ScreenshotCamera.active = false;
        ScreenshotPlane.gameObject.active = false;
        Destroy(ScreenshotPlane.renderer.material.mainTexture);
		ScreenshotPlane.renderer.material.mainTexture = null;
	}
	#endregion
	
	#region Private Methods
	private void InvokeDidCaptureScreenshot()
	{
		DidCaptureScreenshot(this, EventArgs.Empty);
	}
	
	private static void GenerateNewScreenshotName()
	{
		// Seconds use the single 's' specifier and are not zero padded; two captures in the same
		// second get the same name, and the capture deletes the older file.
		ScreenshotFilename = string.Format("{0}_{1:dd-MM-yy_HH.mm.s}.png", ScreenshotFilenamePrefix, DateTime.Now);
	}
	#endregion
	
	#region Coroutines
	private IEnumerator DoCaptureScreenshotCoroutine()
	{
		yield return StartCoroutine(CaptureScreenshotCoroutine());
		this.InvokeDidCaptureScreenshot();
	}

	private static IEnumerator CaptureScreenshotCoroutine()
    {
        Etcetera.ShowActivityIndicator("Preparing Photo", "This will only take a second.");

        yield return new WaitForEndOfFrame();

        string filePath;

        // Application.CaptureScreenshot gets a bare file name, which Unity writes under
        // persistentDataPath on devices and in the project folder in the editor; these paths
        // mirror that.
        if (!Application.isEditor)
        {
            filePath = Application.persistentDataPath + "/" + ScreenshotFilename;
        }
        else
        {
            filePath = Application.dataPath + "/../" + ScreenshotFilename;
        }

        // Deleting an older file of the same name stops the existence poll below from succeeding
        // early.
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        Application.CaptureScreenshot(ScreenshotFilename);

        int frame = 0;
        // Capture writes asynchronously; polling stops after four seconds' worth of frames at the
        // target rate, or at 60 frames a second when the rate is unlimited (-1).
        int framesToWaitFor = (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60)*4;
        while (!File.Exists(filePath) && frame < framesToWaitFor)
        {
            yield return null;
            ++frame;
        }

        // Starting at -1 means the first pass never matches a real length, so at least one more
        // frame passes before the loop can end.
        long size = -1;
        // Loops until the size is unchanged between two frames, so readers do not get a partially
        // written PNG. A file that never came ends the wait too, so the capture still completes.
        while (true)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists || size == fileInfo.Length)
                break;

            size = fileInfo.Length;
            yield return null;
        }
    }
	
	private IEnumerator DoApplyScreenshotToPlaneCoroutine()
	{
		yield return StartCoroutine(ApplyScreenshotToPlaneCoroutine());
	}
	
	private IEnumerator ApplyScreenshotToPlaneCoroutine()
	{
		// Frees the previous texture before loading a new one, so repeated displays do not keep
		// old textures alive; the activity indicator from capture is hidden only at the end of
		// this method.
		Destroy(ScreenshotPlane.renderer.material.mainTexture);
        ScreenshotPlane.renderer.material.mainTexture = null;

        string filePath;

        if (!Application.isEditor)
        {
            filePath = "file://" + Application.persistentDataPath + "/" + ScreenshotFilename;
        }
        else
        {
            filePath = "file://" + Application.dataPath + "/../" + ScreenshotFilename;
        }

        yield return new WaitForEndOfFrame();

        var www = new WWW(filePath);
        yield return www;

        ScreenshotCamera.active = true;
        // Half the screen height as orthographic size makes one world unit one pixel, e.g. a
        // 1000-pixel-high screen gives 500.
        ScreenshotCamera.camera.orthographicSize = Screen.height/2f;

        ScreenshotPlane.gameObject.active = true;
        ScreenshotPlane.transform.localPosition = new Vector3(0, Mathf.Ceil(Screen.height*ScreenshotYPerunage), 0);
        // The plane is sized in those pixel units, e.g. 800 wide gives x = ceil(800 × 0.736979) =
        // 590; a y scale of 0 flattens it.
        ScreenshotPlane.transform.localScale = new Vector3(Mathf.Ceil(Screen.width*ScreenshotScalePerunage), 0, Mathf.Ceil(Screen.height*ScreenshotScalePerunage));
        ScreenshotPlane.renderer.material.mainTexture = www.texture;

        Etcetera.HideActivityIndicator();

        www.Dispose();
		www = null;
	}
	#endregion
}
