using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// A running activity indicator; pages show it while they load.
    /// </summary>
    public partial class ViewActivityIndicator : ContentView
    {
        public ViewActivityIndicator()
        {
            InitializeComponent();
        }
    }
}
