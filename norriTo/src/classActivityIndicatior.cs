/*
 * Adds an extension method that wraps a page's current content in a grid and lays a tinted, padded
 * overlay grid with a running ActivityIndicator on top of it. The overlay's visibility is bound to
 * an "IsWorking" property of the page's binding context, so the spinner shows and hides through
 * that property alone. It must be called after the page's content is set, because only that
 * content is wrapped.
 */
using Xamarin.Forms;

namespace norriTo
{
    public static class classActivityIndicatior
    {
        public static void AddProgressDisplay(this ContentPage page)
        {
            // Put an activity indicator overlay above the page content.
            View _content = page.Content;

            Grid _grid = new Grid();
            _grid.Children.Add(_content);

            Grid _gridProgress = new Grid
            {
                BackgroundColor = Color.FromHex("#64FFE0B2"),
                Padding = new Thickness(50)
            };
            // The star rows above and below share the spare height, which centres the auto-sized
            // indicator row vertically.
            _gridProgress.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            _gridProgress.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            _gridProgress.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            _gridProgress.SetBinding(VisualElement.IsVisibleProperty, "IsWorking");

            ActivityIndicator _activity = new ActivityIndicator
            {
                IsEnabled = true,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsRunning = true
            };
            _gridProgress.Children.Add(_activity, 0, 1);

            // Both children share the grid's single cell; the overlay is added second, so it is
            // drawn above the content.
            _grid.Children.Add(_gridProgress);
            page.Content = _grid;
        }
    }
}
