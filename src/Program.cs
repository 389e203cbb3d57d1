/*
 * Sets Windows Forms rendering defaults, then runs MainForm's message loop until it closes.
 */
namespace ZoomixImageViewer;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        Application.Run(new MainForm());
    }
}
