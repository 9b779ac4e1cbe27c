// Stand-in for SAP GUI for Windows, a host program not on these machines: one session that
// reads the user's actions from standard input. Only the members the recorder calls.
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SapGui
{
    [ProgId("SapROTWr.SapROTWrapper")]
    public class SapROTWrapper
    {
        readonly GuiSession session = new GuiSession();

        public object GetROTEntry(string name)
        {
            return name == (Environment.GetEnvironmentVariable("SAPGUI_ROT") ?? "SAPGUI") ? this : null;
        }

        public object GetScriptingEngine()
        {
            return this;
        }

        public object FindById(string id)
        {
            if (id != "/app/con[0]/ses[0]")
            {
                throw new Exception("The control could not be found by id.");
            }
            return session;
        }
    }

    public class GuiSession
    {
        public event Action<object, object, object> Change;
        public event Action<object> Destroy;
        public GuiSessionInfo Info { get; } = new GuiSessionInfo();
        public GuiComponent ActiveWindow { get; } = new GuiComponent();

        // Set, it raises Change for each action line of standard input, then Destroy.
        public bool Record
        {
            // Setting this blocks: it reads standard input and raises Change and then Destroy
            // before it returns, unlike SAP GUI, where setting Record only turns recording on and
            // the events follow as the user works.
            set
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] fields = line.Split('\t');
                    if (fields[0] == "SCREEN")
                    {
                        Info.Program = fields[1];
                        Info.ScreenNumber = int.Parse(fields[2]);
                        ActiveWindow.Text = fields[3];
                        continue;
                    }
                    object[] command = fields.Skip(1).Select(field =>
                        int.TryParse(field, out int number) ? number : bool.TryParse(field, out bool flag) ? flag : (object)field).ToArray();
                    Change?.Invoke(this, new GuiComponent { Id = "/app/con[0]/ses[0]/" + fields[0] }, new object[] { command });
                }
                Destroy?.Invoke(this);
            }
        }
    }

    public class GuiSessionInfo
    {
        public int SessionNumber { get; } = 1;
        public string Program { get; set; }
        public int ScreenNumber { get; set; }
    }

    public class GuiComponent
    {
        public string Id { get; set; }
        public string Text { get; set; }
    }
}
