/*
 * Entry point that enables visual styles and runs the main FoilPrint106 form until it closes.
 */
namespace FoilPrint106
{
    using System;
    using System.Windows.Forms;

    internal static class Program
    {
#region Fields

        /// <summary>
        /// Public and not readonly, so any code can reassign it.
        /// </summary>
        public static string Version = "v3.01";

#endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FoilPrint106());
        }
    }
}
