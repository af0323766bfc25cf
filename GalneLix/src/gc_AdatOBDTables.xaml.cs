/*
 * Lets the user pick one of the two OBD adaptive maps and lock or unlock the cells selected in the
 * map grid. On first load, cbMap is filled from Dispaccio.Instance.Maps with only the types
 * _5_Adapt_Cond_OBD and _6_Min_Adapt_Cond_OBD. Each item's Uid holds the map name, which
 * cbMap_SelectionChanged passes to mapGrid. The lock buttons act on the map named in
 * mapGrid.MapName. Becoming visible sets the application's current map type to the OBD adaptive
 * type.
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
    /// Logica di interazione per gc_AdatOBDTables.xaml
    /// </summary>
    public partial class gc_AdatOBDTables : gcBase
    {
        public gc_AdatOBDTables()
        {
            InitializeComponent();
        }

        private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))//dentro il designer mi fermo qui
                return;
            if ((bool)e.NewValue)
            {
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType = Seltefen.EnumMapType._5_Adapt_Cond_OBD;
            }
        }

        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.loaded)
            {
                this.loaded = true;

                // The flag is set before this return, so in the designer the list is never built.
                if (DesignerProperties.GetIsInDesignMode(this)) //dentro il designer non devo contattare il TcpServer
                    return;

                this.cbMap.Items.Clear();
                Shared sh = new Shared();
                foreach (Map mp in Dispaccio.Instance.Maps)
                {
                    // Looks up the enum name for the map's numeric type. If the type has no entry,
                    // FirstOrDefault yields a default pair and mapName is null.
                    String mapName = sh.GetEnumAsDictionary<EnumMapType>().FirstOrDefault(x => x.Key == mp.Type).Value;
                    if (mp.Type == (int)EnumMapType._5_Adapt_Cond_OBD)
                    {
                        this.cbMap.Items.Add(new ComboBoxItem() { Content = Dispaccio.Instance.GetTranslation("txt_262"), Uid = mapName });
                    }
                    if (mp.Type == (int)EnumMapType._6_Min_Adapt_Cond_OBD)
                    {
                        this.cbMap.Items.Add(new ComboBoxItem() { Content = Dispaccio.Instance.GetTranslation("txt_261"), Uid = mapName });
                    }
                }
                // Selecting the first item raises SelectionChanged, which loads that map into the
                // grid.
                this.cbMap.SelectedIndex = 0;
                this.Visibility = Visibility.Visible;
                this.VerifyUserLevel();
            }
        }

        private void cbMap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means nothing is selected, for example after Items.Clear, so the grid
            // is left unchanged.
            if (this.cbMap.SelectedIndex > -1)
            {
                this.mapGrid.MapName = ((ComboBoxItem)this.cbMap.SelectedItem).Uid;
                this.mapGrid.Refresh();
            }
        }

        private void btnLock_OnBtnClick(object sender, EventArgs e)
        {
            // Locks the cells selected in mapGrid, using the map data found by the grid's current
            // map name.
            Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).LockAdatMapCells(this.mapGrid.cellIndexes);
        }

        private void btnUnlock_OnBtnClick(object sender, EventArgs e)
        {
            Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).UnLockAdatMapCells(this.mapGrid.cellIndexes);
        }
    }
}
