/*
 * Last known layout of a panel, kept by Dispaccio.PanelToRefresh.
 */
namespace Seltefen.Priv
{
    public class PanelInfo
    {
        public string PanelName { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public bool CockpitVisible { get; set; }
    }
}
