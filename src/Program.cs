/*
 * Starts the Windows Forms message loop, showing Form3 until it closes.
 */
using System;
using System.Windows.Forms;
namespace WindowsApplication1
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new Form3());
        }
    }
}
