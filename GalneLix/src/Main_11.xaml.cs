/*
 * Four main-screen controls that only load their XAML layouts. Main_11 also sets
 * StaticInfo.ReturnTomain when it is created.
 */
using Ionic.Zip;
using System.Windows;
using System.Windows.Controls;
 
namespace GalneLix
{
    public partial class Main_11 : UserControl
    {
        public Main_11()
        {
            InitializeComponent();
            // Set after InitializeComponent, so every new Main_11 sets the flag true; nothing here
            // clears it.
            StaticInfo.ReturnTomain = true;
        }
    }

    public partial class Main_12 : UserControl
    {
        public Main_12()
        {
            InitializeComponent();
        }
    }

    public partial class Main_13 : UserControl
    {
        public Main_13()
        {
            InitializeComponent();
        }
    }

    public partial class Main_14 : UserControl
    {
        public Main_14()
        {
            InitializeComponent();
        }
    }
}
