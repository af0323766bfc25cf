/*
 * Empty user control whose one handler switches the main window's cursor to the wait cursor;
 * nothing here restores it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalneLix
{
  /// <summary>
  /// Logica di interazione per ErrorTabOri.xaml
  /// </summary>
  public partial class ErrorTabOri : UserControl
  {
    public ErrorTabOri()
    {
      InitializeComponent();
    }

    private void ucScope_OnBtnClick(object sender, EventArgs e)
    {
      StaticInfo.MainWin.Cursor = Cursors.Wait;
    }
  }
}
