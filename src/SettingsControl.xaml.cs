using System.Windows;
using System.Windows.Controls;
using SimHub.Plugins;

namespace Zenmetix.iRacingExtraProperties
{
    /// <summary>
    /// The settings screen of both plugins: one input per setting, bound to the settings object
    /// set as DataContext (the older plugin's own settings when its caller sets none).
    /// </summary>
    public partial class SettingsControl : UserControl
    {
        private readonly IPlugin plugin;

        public PluginManager PluginManager { get; set; }

        public SettingsControl(IPlugin plugin)
        {
            InitializeComponent();
            this.plugin = plugin;
            DataContext = (plugin as iRacingExtraProperties)?.Settings;
        }

        private void SettingChanged(object sender, RoutedEventArgs e)
        {
            // DataUpdate pushes the settings and rebuilds the page list once each flag is set.
            if (plugin is IRacingExtraProperties current)
            {
                current.updateSettingsGeneric = true;
                current.updatePageList = true;
            }
        }
    }
}
