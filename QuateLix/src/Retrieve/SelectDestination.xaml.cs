using System.Windows.Controls;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// Interaction logic for SelectDestination.xaml: the original place or the retrieve folder.
    /// Its bindings use the RetrieveLogic that Content holds as its DataContext.
    /// </summary>
    public partial class SelectDestination : UserControl
    {
        public SelectDestination()
        {
            InitializeComponent();
        }

        public RetrieveLogic Information { get; set; }
    }
}
