/*
 * Starts the WinForms application. It sends unhandled exceptions from the UI thread and from other
 * threads to one handler, then starts the logger. It loads the saved settings and applies
 * language, theme and file logging before running the main form. The logger is shut down once the
 * form closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using App;
using Toolkit;

namespace ModbusTester.Views;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        AppBootstrap.Initialize();
        // CatchException sends UI-thread exceptions to ThreadException instead of ending the
        // process. Exceptions from other threads reach only the AppDomain handler, whose object
        // may not be an Exception, hence the as-cast and the nullable parameter.
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
        Application.ThreadException += static (sender, e) => HandleException(e.Exception);
        AppDomain.CurrentDomain.UnhandledException += static (sender, e) => HandleException(e.ExceptionObject as Exception);

        IniConfig.AppName = StringCache.ate();
        Logger.Active = true;
        Logger.Start();

        var settings = AppSettings.Load();
        LanguageSettings.SetLanguage(settings.Language);
        ThemeManager.ApplyThemeMode(settings.Theme);
        ApplyLogToFile(settings.RLogToFile);

        Application.Run(new MainForm(settings));

        Logger.Shutdown();
    }

    public static void ApplyLogToFile(bool enabled)
    {
        // The folder is created before the logger is pointed at the file. When disabled, FilePath
        // and SaveToFile keep their old values and only Enabled is cleared.
        if (enabled)
        {
            Directory.CreateDirectory(AppSettings.Folder);
            Logger.FilePath = AppSettings.RLogFile;
            Logger.SaveToFile = true;
        }
        Logger.Enabled = enabled;
    }

    private static void HandleException(Exception? exception)
    {
        string text = DateTime.Now.ToString(StringCache.atf()) + StringCache.atg() + exception;
        // Failures while writing the crash file are swallowed, so the handler still logs and shows
        // the message box.
        try
        {
            Directory.CreateDirectory(AppSettings.Folder);
            File.AppendAllText(Path.Combine(AppSettings.Folder, StringCache.ath()), text + Environment.NewLine);
        }
        catch
        {
        }
        Logger.Error(StringCache.ati(), exception ?? new Exception(StringCache.atj()));
        MessageBox.Show(exception?.Message ?? StringCache.atj(), LanguageSettings.Localize("", ""), MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
}
