/*
 * Reads "KEY:value" command-line arguments into the static settings and local connection values,
 * then passes the connection number, session number and NWBC flag to Record. The static fields
 * (window handle, file type, add-info flag and the session, dynpro and title strings) are shared
 * by every member of Recorder. The small helpers make late-bound COM calls through Visual Basic
 * interaction and reflection. WM_COPYDATA and COPYDATASTRUCT are declared for sending data to
 * another window through SendMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Sap_Forms;
using ScriptingDB;




namespace ScriptingTracker
{
    partial class Recorder
    {

        private const int SW_NORMAL = 1;
        private const int SW_MINIMIZE = 6;
        /// <summary>
        /// Stays zero unless an HWIN argument gives a window handle; only a nonzero handle makes
        /// Main minimize the console.
        /// </summary>
        public static IntPtr ghWin = IntPtr.Zero;
        public static string gFileType = "PS1";
        public static bool gAddInfo = false;
        public static string gSessionNumber;
        public static string gDynpro;
        public static string gTitle;


        /// <summary>
        /// Sequential layout keeps the field order of the native structure that WM_COPYDATA
        /// expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            /// <summary>
            /// Byte count of the block that lpData points to.
            /// </summary>
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        const int WM_COPYDATA = 0x004A;



        static object CreateObject(string ProgId)
        {
            return Microsoft.VisualBasic.Interaction.CreateObject(ProgId, null);
        }


        static object GetObject(string Class)
        {
            return Microsoft.VisualBasic.Interaction.GetObject(Class, null);
        }


        /// <summary>
        /// The member name is resolved at run time through InvokeMember, so a misspelled name fails
        /// only when the call runs.
        /// </summary>
        static object InvokeMethod(object obj, string methodName, object[] methodParams)
        {
            return obj.GetType().InvokeMember(methodName, System.Reflection.BindingFlags.InvokeMethod, null, obj, methodParams);
        }


        static object GetProperty(object obj, string propertyName, object[] propertyParams)
        {
            return obj.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.GetProperty, null, obj, propertyParams);
        }


        static object SetProperty(object obj, string propertyName, object[] propertyParams)
        {
            return obj.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.SetProperty, null, obj, propertyParams);
        }


        /// <summary>
        /// Releases the runtime wrapper's reference to the COM object, so the object should not be
        /// used after this call.
        /// </summary>
        static void FreeObject(object obj)
        {
            Marshal.ReleaseComObject(obj);
        }


        [DllImport("kernel32.dll", EntryPoint = "GetConsoleWindow")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        
        
        public static void Main(string[] args)
        {
            int lConnId = 0;
            int lConnSessId = 0;
            bool lNWBCmode = false;

            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // The key is the text before the first colon, compared in upper case, and
                    // unknown keys are ignored. For example, "connid:2" sets lConnId to 2. Only
                    // the second segment is used, so a value containing a colon is cut at that
                    // colon. An argument with no colon throws, and the catch below handles it.
                    switch (args[i].Split(':')[0].ToUpper())
                    {
                        case "HWIN":
                            // Converting through Int64 lets 64-bit handle values fit.
                            ghWin = new IntPtr(Convert.ToInt64(args[i].Split(':')[1]));
                            break;
                        case "CONNID":
                            lConnId = Convert.ToInt32(args[i].Split(':')[1]);
                            break;
                        case "SESSID":
                            lConnSessId = Convert.ToInt32(args[i].Split(':')[1]);
                            break;
                        case "FILETYPE":
                            gFileType = args[i].Split(':')[1];
                            break;
                        case "ADDINFO":
                            // Only "1" or "true" in any case sets the flag; any other value leaves
                            // it false.
                            if (args[i].Split(':')[1] == "1" || args[i].Split(':')[1].ToUpper() == "TRUE")
                            {
                                gAddInfo = true;
                            }
                            break;
                        case "NWBC":
                            if (args[i].Split(':')[1] == "1" || args[i].Split(':')[1].ToUpper() == "TRUE")
                            {
                                lNWBCmode = true;
                            }
                            break;
                    }
                }
                
                Thread.Sleep(250);

                if (ghWin != IntPtr.Zero)
                {
                    // Minimize console window on startup
                    ShowWindow(GetConsoleWindow(), SW_MINIMIZE);
                }

                Record(lConnId, lConnSessId, lNWBCmode);
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
