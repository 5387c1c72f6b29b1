// Stand-in for the depth camera SDK's Valvobex.ValvobexManager: this machine has no depth camera.
using UnityEngine;

namespace Valvobex
{
    public class ValvobexManager
    {
        public static bool HasValvobexDevice()
        {
            return false;
        }

        // Closes the camera side (nothing open here) and quits the application.
        public static void DoExit()
        {
            Application.Quit();
        }
    }
}
