using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DalveRex.My;

[assembly: InternalsVisibleTo("DalveRex.WinForms.Tests")]

namespace DalveRex
{
    // The start that VB's application framework gave the program: the form DalveRex is the main form, visual styles
    // are on, and My.Settings are saved when the program shuts down.
    internal static class Program
    {
        [STAThread]
        internal static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new global::DalveRex.DalveRex());
            MySettingsProperty.Settings.Save();
        }
    }
}
