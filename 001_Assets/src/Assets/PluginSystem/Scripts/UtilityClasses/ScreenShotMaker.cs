/*
 * Component that copies the screen size into width and height on Awake and builds timestamped PNG
 * file names for screenshots. TakeHiResShot only sets a private flag, and the UploadPNG coroutine
 * logs and then waits for the end of the frame.
 */
using System;
using UnityEngine;

namespace Assets.PluginSystemScripts.UtilityClasses
{
    internal class ScreenShotMaker : MonoBehaviour
    {
        private static string filename;
        public int width;
        public int height;
        public string makeScreenshotButton = "k"; 
        bool takeHiResShot = false;

        void Awake()
        {
            width = Screen.width;
            height = Screen.height;
        }

        void Start()
        {
        }

        private System.Collections.IEnumerator UploadPNG()
        {
            Debug.Log("Taking screenshot");
            yield return new WaitForEndOfFrame();
        }

        public static string ScreenShotName(int width, int height)
        {
            string dir = "C:/Users/devuser/Desktop/Graphics/Unity3d_Screenshots";
            // The name is screen_{width}x{height}_{time}.png in a fixed directory. For example,
            // 1920 by 1080 gives screen_1920x1080_ followed by the local time as
            // yyyy-MM-dd_HH-mm-ss.
            return string.Format("{0}/screen_{1}x{2}_{3}.png",
                                 dir,
                                 width, height,
                                 DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        }

        public void TakeHiResShot()
        {
            takeHiResShot = true;
        }

        void Update()
        {
        }
    }
}
