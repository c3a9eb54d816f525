using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App;
using ModbusTester;
using ModbusTester.Views;

namespace Tests.ModbusTesterApp
{
    /// <summary>
    /// The slave page as MainForm makes it (new, then ApplySettings), on a shown form with a
    /// WinForms synchronisation context, so its awaits come back to this thread while Wait pumps.
    /// </summary>
    internal sealed class SlavePageHost : IDisposable
    {
        private readonly SynchronizationContext previous = SynchronizationContext.Current;
        public readonly Form Form = new Form { Size = new System.Drawing.Size(1440, 920) };
        public readonly ModbusTesterPanel Page = new ModbusTesterPanel();
        public string Status = "";

        public SlavePageHost(AppSettings settings)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Page.StatusReported += (text, color) => Status = text;
            Page.ApplySettings(settings);
            Form.Controls.Add(Page);
            Form.Show();
        }

        public RegisterGrid Grid => Find<RegisterGrid>(g => true);

        public T Find<T>(Func<T, bool> match) where T : Control => All(Form).OfType<T>().First(match);

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent) => MainFormHost.All(parent);

        public void Click(string primary, string alternate) => Find<PrimaryButton>(b => b.Text == LanguageSettings.Localize(primary, alternate)).PerformClick();

        public void StartServer()
        {
            Click(StringCache.CachedText569(), StringCache.CachedText570());
            Wait(() => Page.HasActiveLink(), "the server to start");
        }

        /// <summary>Pumps the form's messages until done holds.</summary>
        public void Wait(Func<bool> done, string what, int timeoutMs = 5000) => MainFormHost.Wait(done, what, timeoutMs);

        /// <summary>Types text into the value cell of a row, as a user does.</summary>
        public void Edit(int row, string text)
        {
            RegisterGrid grid = Grid;
            grid.CurrentCell = grid.Rows[row].Cells[3];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        public void Dispose()
        {
            Form.Dispose();
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }
}
