// Stand-in for Microsoft.VisualBasic (Interaction, DateAndTime, Strings, MsgBoxStyle, MsgBoxResult): Debian's mono has no
// Microsoft.VisualBasic runtime assembly, so these are the members DalveRex calls, written from its calls.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.VisualBasic
{
    public enum MsgBoxStyle
    {
        OkOnly = 0,
        OkCancel = 1,
        AbortRetryIgnore = 2,
        YesNoCancel = 3,
        YesNo = 4,
        RetryCancel = 5,
        Critical = 16,
        Question = 32,
        Exclamation = 48,
        Information = 64
    }

    public enum MsgBoxResult
    {
        Ok = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }

    public static class Interaction
    {
        // Key under which a process that hosts the program (e.g. a test) can give it its command line.
        public const string CommandKey = "Microsoft.VisualBasic.Interaction.Command";

        // The argument part of the command line (everything after the program's own path).
        public static string Command()
        {
            string hosted = AppDomain.CurrentDomain.GetData(CommandKey) as string;
            if (hosted != null)
            {
                return hosted;
            }
            string[] args = Environment.GetCommandLineArgs();
            return args.Length > 1 ? string.Join(" ", args, 1, args.Length - 1) : "";
        }

        public static MsgBoxResult MsgBox(object Prompt, MsgBoxStyle Buttons = MsgBoxStyle.OkOnly, object Title = null)
        {
            string title = Title == null ? (Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()).GetName().Name : Title.ToString();
            DialogResult result = MessageBox.Show(Prompt == null ? "" : Prompt.ToString(), title,
                (MessageBoxButtons)((int)Buttons & 7), (MessageBoxIcon)((int)Buttons & 0x70));
            return (MsgBoxResult)(int)result;
        }
    }

    public static class DateAndTime
    {
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }
    }

    public static class Strings
    {
        public static string[] Split(string Expression, string Delimiter = " ", int Limit = -1)
        {
            if (string.IsNullOrEmpty(Expression))
            {
                return new string[] { "" };
            }
            if (string.IsNullOrEmpty(Delimiter))
            {
                return new string[] { Expression };
            }
            return Limit < 0
                ? Expression.Split(new string[] { Delimiter }, StringSplitOptions.None)
                : Expression.Split(new string[] { Delimiter }, Limit, StringSplitOptions.None);
        }
    }
}
