/*
 * Runs frmMain as the application's main window until the application exits.
 */
#region

using System;
using System.Windows.Forms;

#endregion

namespace HDWallS
{
    internal static class Program
    {
        [MTAThread]
        private static void Main()
        {
            Application.Run(new frmMain());
        }
    }
}
