/*
 * Loads an empty view, and building it sets the shared static StaticInfo.HideCockpit flag to true,
 * which stays set afterwards.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per InfoList_03.xaml
/// </summary>
public partial class InfoList_03 : ViewBase
{
    public InfoList_03()
    {
        InitializeComponent();
        StaticInfo.HideCockpit = true;
    }
}
