using System.Windows;
using QuateLix.Controls;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// Interaction logic for Retrieve.xaml: the retrieve steps (volume, destination, files)
    /// with the Back and Next buttons.
    /// </summary>
    public partial class Retrieve : WorkPanel
    {
        /// <summary>
        /// Information must exist before PART_Content receives it; the content's polling loop
        /// starts when it does.
        /// </summary>
        public Retrieve()
        {
            Information = new RetrieveLogic();
            InitializeComponent();
            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;
            Information.NotificationForground = NotificationInformation.TextBrush;
            Information.CurrentFlow = RetrieveLogic.Flow.Flow_NotSet;
            DataContext = Information;
            PART_Content.Information = Information;
        }

        public RetrieveLogic Information
        {
            get;
            private set;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Information.ApplyBindings(PART_NotificationArea);
        }

        private void OnNextClick(object sender, RoutedEventArgs e)
        {
            switch (Information.CurrentFlow)
            {
                case RetrieveLogic.Flow.Flow_SelectVolume:
                    Information.CurrentFlow = RetrieveLogic.Flow.Flow_SelectDestination;
                    break;
                case RetrieveLogic.Flow.Flow_SelectDestination:
                    Information.CurrentFlow = RetrieveLogic.Flow.Flow_SelectFiles;
                    break;
            }
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            switch (Information.CurrentFlow)
            {
                case RetrieveLogic.Flow.Flow_SelectDestination:
                    Information.CurrentFlow = RetrieveLogic.Flow.Flow_SelectVolume;
                    break;
                case RetrieveLogic.Flow.Flow_SelectFiles:
                    Information.CurrentFlow = RetrieveLogic.Flow.Flow_SelectDestination;
                    break;
            }
        }
    }
}
