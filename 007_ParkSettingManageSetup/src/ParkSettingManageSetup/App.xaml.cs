using System;

namespace ParkSettingManageSetup
{
    /// <summary>
    /// App.xaml.cs 的交互逻辑
    /// </summary>
    public class App : System.Windows.Application   
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            ParkSettingManageSetup.App app = new ParkSettingManageSetup.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
