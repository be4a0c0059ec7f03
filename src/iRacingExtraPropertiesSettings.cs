using GameReaderCommon;
using SimHub.Plugins;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using iRacingSDK;

namespace Zenmetix.iRacingExtraProperties
{
    /// <summary>
    /// Holds the plugin's user options; it has no members yet.
    /// </summary>
    public class iRacingExtraPropertiesSettings
    {
        public iRacingExtraPropertiesSettings()
        {

        }
    }
}
