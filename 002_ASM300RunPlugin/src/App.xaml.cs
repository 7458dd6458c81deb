using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace ASM300RunPlugin
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Missing arguments, an unknown type name or a failed cast are shown, and the program ends.
            try
            {
                // Resolved against the executable's folder, not the working directory.
                string pluginPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), e.Args[0]);

                //引数で渡されたプラグインインスタンスを生成
                ASM300PluginSDK.IASM300OpePlugin plugin = (ASM300PluginSDK.IASM300OpePlugin)Activator.CreateInstance(Assembly.LoadFile(pluginPath).GetType(e.Args[1]));
                plugin.Run();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ASM300RunPlugin", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown(1);
            }
        }
    }
}
