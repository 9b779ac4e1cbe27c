/*
 * Finds one session of a running SAP GUI scripting engine through the ROT wrapper and records it
 * until the session is destroyed. Record attaches OnChange and a Destroy handler, switches
 * recording on and then blocks on gDestroyed. OnChange may first send a comment when the session,
 * screen or title differs from the values kept in gSessionNumber, gDynpro and gTitle. It then
 * formats each command through ScriptWriter and hands every line to Send.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Sap_Forms;
using ScriptingDB;

namespace ScriptingTracker
{
    partial class Recorder
    {
        /// <summary>
        /// Stays signaled once set, so WaitOne still returns if Destroy was raised before Record
        /// reached it.
        /// </summary>
        static readonly ManualResetEvent gDestroyed = new ManualResetEvent(false);


        /// <summary>
        /// Records the session's changes until the session is closed.
        /// </summary>
        static void Record(int connId, int sessId, bool nwbcMode)
        {
            object entry = InvokeMethod(CreateObject("SapROTWr.SapROTWrapper"), "GetROTEntry", new object[] { nwbcMode ? "SAPGUISERVER" : "SAPGUI" });
            object engine = InvokeMethod(entry, "GetScriptingEngine", null);
            // connId 0 and sessId 1 give "/app/con[0]/ses[1]".
            object session = InvokeMethod(engine, "FindById", new object[] { "/app/con[" + connId + "]/ses[" + sessId + "]" });
            dynamic events = session;
            // Handlers are attached before Record is set, so changes raised as soon as recording
            // starts reach OnChange.
            events.Change += new Action<object, object, object>(OnChange);
            events.Destroy += new Action<object>(s => gDestroyed.Set());
            SetProperty(session, "Record", new object[] { true });
            gDestroyed.WaitOne();
        }


        /// <summary>
        /// Sends a line per command, after a comment on a new screen when ADDINFO is on.
        /// </summary>
        static void OnChange(object session, object component, object commandArray)
        {
            if (gAddInfo)
            {
                object info = GetProperty(session, "Info", null);
                string number = "" + GetProperty(info, "SessionNumber", null);
                string dynpro = GetProperty(info, "Program", null) + " " + GetProperty(info, "ScreenNumber", null);
                string title = "" + GetProperty(GetProperty(session, "ActiveWindow", null), "Text", null);
                if (number != gSessionNumber || dynpro != gDynpro || title != gTitle)
                {
                    gSessionNumber = number;
                    gDynpro = dynpro;
                    gTitle = title;
                    Send(ScriptWriter.Comment(gFileType, "Session " + number + ", " + dynpro + ", " + title));
                }
            }
            // Keeps the id from "wnd[" on, so "/app/con[0]/ses[0]/wnd[0]/usr/btn" gives
            // "wnd[0]/usr/btn"; an id without "wnd[" makes Substring throw.
            string id = FormId.FromWindow((string)GetProperty(component, "Id", null));
            foreach (object[] command in (object[])commandArray)
            {
                Send(ScriptWriter.Command(gFileType, id, command));
            }
        }


        /// <summary>
        /// Sends a line to ghWin as WM_COPYDATA, or to the console without it.
        /// </summary>
        static void Send(string line)
        {
            if (ghWin == IntPtr.Zero)
            {
                Console.WriteLine(line);
                return;
            }
            COPYDATASTRUCT data = new COPYDATASTRUCT();
            // Byte count of the UTF-16 text plus its terminating null, so "abc" gives (3 + 1) * 2
            // = 8.
            data.cbData = (line.Length + 1) * 2;
            data.lpData = Marshal.StringToHGlobalUni(line);
            SendMessage(ghWin, WM_COPYDATA, IntPtr.Zero, ref data);
            Marshal.FreeHGlobal(data.lpData);
        }
    }
}
