/*
 * Lets the user pick an adaptive correction map, view it in mapGrid, and erase it or lock or
 * unlock its selected cells. On first load, cbMap gets one item per matching map in
 * Dispaccio.Instance.Maps, each with its enum name in Uid. The retta map is added only when
 * MAT_RETTA_MASK is false. Selecting an item sets mapGrid.MapName, and the buttons act on that
 * map. While the view is visible, the current map type is set and a five-second DispatcherTimer
 * recolours the grid. The timer stops when the view is hidden.
 */
namespace GalneLix
{
    using Seltefen;
    using Seltefen.Common;
    using Seltefen.Models;
    using Seltefen.Priv;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Media3D;
    using System.Windows.Threading;


    /// <summary>
    /// Logica di interazione per gc_AdatMapTables.xaml
    /// </summary>
    public partial class gc_AdatMapTables : gcBase
    {
        public gc_AdatMapTables()
        {
            InitializeComponent();
            // The timer is configured here but started only from GcBase_IsVisibleChanged.
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 5);
        }

        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.loaded)
            {
                this.loaded = true;
                if (!DesignerProperties.GetIsInDesignMode(this)) //dentro il designer non devo contattare il TcpServer
                {
                    Shared sh = new Shared();
                    this.cbMap.Items.Clear();
                    foreach (Map mp in Dispaccio.Instance.Maps)
                    {
                        String mapName = sh.GetEnumAsDictionary<EnumMapType>().FirstOrDefault(x => x.Key == mp.Type).Value;
                        if (mp.Type == (int)EnumMapType._1_Adapt_Cond)
                        {
                            this.cbMap.Items.Add(new ComboBoxItem() { Content = Dispaccio.Instance.GetTranslation("txt_259"), Uid = mapName });
                        }
                        if (mp.Type == (int)EnumMapType._2_Min_Adapt_Cond)
                        {
                            this.cbMap.Items.Add(new ComboBoxItem() { Content = Dispaccio.Instance.GetTranslation("txt_261"), Uid = mapName });
                        }
                        // When MAT_RETTA_MASK is true the retta map is left out, so the items
                        // after it move up one index.
                        if (Dispaccio.Instance.ViewModelOneInstance.MAT_RETTA_MASK.ValueBool==false && mp.Type == (int)EnumMapType._4_Adapt_Retta) //Retta
                        {
                            this.cbMap.Items.Add(new ComboBoxItem() { Content = Dispaccio.Instance.GetTranslation("txt_299"), Uid = mapName });
                        }
                        if (mp.Type == (int)EnumMapType._3_Cond_Cost)
                        {
                            this.cbMap.Items.Add(new ComboBoxItem() { Content = Dispaccio.Instance.GetTranslation("txt_262"), Uid = mapName });
                        }
                    }
                    // Index 3 is the fourth item added. Which map that is depends on the order of
                    // Maps and on whether the retta item was included. With fewer than four items,
                    // no valid fourth entry exists.
                    if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("50KGMBR"))
                    {
                        this.cbMap.SelectedIndex = 3;
                    }
                    else
                    {
                        this.cbMap.SelectedIndex = 0;
                    }
                    this.Visibility = Visibility.Visible;
                    this.VerifyUserLevel();
                }
            }
        }

        private void cbMap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cbMap.SelectedIndex > -1)
            {
                // The Uid holds the enum name stored at load time, and the grid and buttons use it
                // as the map name.
                this.mapGrid.MapName = ((ComboBoxItem)this.cbMap.SelectedItem).Uid;
                this.mapGrid.Refresh();
            }
        }

        private void btnLock_OnBtnClick(object sender, EventArgs e)
        {
            Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).LockAdatMapCells(this.mapGrid.cellIndexes);
        }

        private void btnUnlock_OnBtnClick(object sender, EventArgs e)
        {
            Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).UnLockAdatMapCells(this.mapGrid.cellIndexes);
        }

        private void GcBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))//dentro il designer mi fermo qui
                return;
            // Starting the timer only while visible keeps a hidden view from recolouring its grid.
            if ((bool)e.NewValue)
            {
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType = Seltefen.EnumMapType._3_Cond_Cost;
                this.dispatcherTimer.Start();
            }
            else
            {
                this.dispatcherTimer.Stop();
            }
        }

        private void btnDelete_OnBtnClick(object sender, EventArgs e)
        {
            // Erases the whole map named in mapGrid, not only the selected cells.
            Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).EraseMap();
        }

        /// <summary>
        /// Every five seconds, recolours grid1 from the current map data and refreshes the control.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.mapGrid.ColorGrid(this.mapGrid.grid1);
            this.Refresh();
        }
    }
}
