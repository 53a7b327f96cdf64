using System;
using System.Windows.Forms;

namespace zalletix
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
            // The workers are foreground threads; stopping them lets the process end with the window.
            Form1.dranelor_isruning = 0;
        }
    }
}
