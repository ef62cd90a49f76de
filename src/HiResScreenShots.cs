/*
 * Takes a photo from a copy of the main camera. MakeScreenshot clones the camera and starts
 * ScreenshotEncode, which at the end of the frame renders the copy into an offscreen texture. It
 * stamps a share QR code with its caption at the bottom right when sharing is allowed and the logo
 * at the bottom left, then destroys the copy. The PNG is written into the DCIM path, saved to the
 * gallery and shown in the PictureWindow.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

[System.Serializable]
public class HiResScreenShots : MonoBehaviour
{


    [HideInInspector]
    public int resWidth = 1024;

    [HideInInspector]
    public int resHeight = 1200;

    [HideInInspector]
    public GameObject mainCamera;
    [HideInInspector]
    public GameObject takePictureSoundSourse;
    GameObject photoCameraObj;
    Camera photoCamera;
    string pathname;
    [HideInInspector]
    public bool useHeight;
    string filename;

    [HideInInspector]
    public static string name;

    public Texture2D logo;

    public Texture2D qrCodeWord;

    public PictureWindow pictureWindow;

    /// <summary>
    /// Example: 1024 and 768 give "B_S_1024x768_" followed by the current date and time and ".png".
    /// </summary>
    public string ScreenShotName(int width, int height)
    {        
        return string.Format("B_S_{0}x{1}_{2}.png", width,height,System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void MakeScreenshot()
    {
        photoCameraObj = (GameObject)Instantiate(mainCamera, mainCamera.transform.position, mainCamera.transform.rotation);
        photoCamera = photoCameraObj.GetComponent<Camera>();
             
        // For widths above 1980 no capture starts, while the shutter sound still plays.
        if (resWidth <= 1980)
        {
            StartCoroutine(ScreenshotEncode());
        }
        if (!NGUITools.mute)
        {
            takePictureSoundSourse.audio.Play();
        }
    }

    IEnumerator ScreenshotEncode()
    {
        yield return new WaitForEndOfFrame();
        //shot height changed, relying on camera's aspect ratio        
        if (!useHeight)
        {
            // Example: width 1024 with a 16:9 aspect gives a height of 576.
            resHeight = Mathf.RoundToInt(resWidth / photoCamera.aspect);
        }
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        photoCamera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        photoCamera.Render();
        // ReadPixels copies from the active render texture, so the target has to be made active
        // first.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

        //qr code
        if (pictureWindow.isCanShare() && pictureWindow.isCanShareURL() != false)
        { 
            int qrCodeLength = 256, qrCodeWidth = 256;

            ZXing.BarcodeWriter barCode = new ZXing.BarcodeWriter();
            barCode.Format = ZXing.BarcodeFormat.QR_CODE;
            barCode.Options = new ZXing.QrCode.QrCodeEncodingOptions { Height = qrCodeLength, Width = qrCodeWidth };
            Color32[] qrColor32 = barCode.Write(pictureWindow.gameObject.GetComponent<SharePicture>().GetURLByQD());
            Texture2D qrCode = new Texture2D(qrCodeLength, qrCodeWidth);
            qrCode.SetPixels32(qrColor32);
            qrCode.Apply();
            // Copies the 200 by 200 middle of the code, skipping a 28-pixel border, to x from
            // resWidth - 230 and y from 30. For width 1024 that covers x 794 to 993, leaving 30
            // pixels on the right.
            for (int i = 0; i < qrCodeLength - 56; i++)
            {
                for (int j = 0; j < qrCodeWidth - 56; j++)
                {
                    screenShot.SetPixel(resWidth - qrCodeLength + 56 + i - 30, j + 30, qrCode.GetPixel(i + 28, j + 28));
                }
            }
            Destroy(qrCode);

            //qr code title
            for (int i = 0; i < qrCodeWord.width / 2; i++)
            {
                // The caption is sampled at every second pixel and centred under the
                // 200-pixel-wide code, starting at row 0. A 300-pixel caption becomes 150 wide
                // with an offset of 25.
                for (int j = 0; j < qrCodeWord.height / 2; j++)
                {
                    if (qrCodeWord.GetPixel(i * 2, j * 2).a != 0)
                    {
                        screenShot.SetPixel(resWidth - qrCodeLength + 56 + i - 30 + (200 - qrCodeWord.width/2)/2, j, qrCodeWord.GetPixel(i * 2, j * 2));
                    }
                }
            }

        }

        //logo
        for (int i = 0; i < logo.width / 3; i++)
        {
            for (int j = 0; j < logo.height / 3; j++)
            {
                // The logo is sampled at every third pixel and placed 10 pixels in from the
                // bottom-left corner. Any pixel with non-zero alpha is written whole, with no
                // blending.
                if (logo.GetPixel(i * 3, j * 3).a != 0)
                {
                    screenShot.SetPixel(10 + i, 10 + j, logo.GetPixel(i * 3, j * 3));
                }
            }
        }

        // Uploads the edited pixels so the texture shows the stamps when it is displayed.
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToPNG();

        // Released before the file is written, so a failed write leaves no camera or target behind.
        photoCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        Destroy(photoCameraObj);

        pathname = GameCommon.s_DCIM_Path;
        // The file name comes from the slash-separated parts of the date, written the same on every
        // device culture, with no colon in the time.
        string[] time = System.DateTime.Now.ToString("MM/dd/yyyy HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture).Split('/');
        // The static field keeps the last file name, with a leading slash so it can be appended to
        // the folder path.
        name = "/" + time[0] + time[1] + time[2] + ".png";
        // File.Exists is false for a directory, so this branch runs every time; creating a
        // directory that already exists does nothing.
        if (!File.Exists(pathname))
        {
            DirectoryInfo di = new DirectoryInfo(pathname);
            di.Create();
        }
        filename = pathname + name;
        File.WriteAllBytes(filename, bytes);

        SA_Singleton<UM_Camera>.instance.SaveImageToGalalry(screenShot);

        this.pictureWindow.Show(screenShot , filename);
    }
}
