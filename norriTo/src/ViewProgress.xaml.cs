/*
 * Draws a two-column progress bar from the first homework in ClassGlobal. The constructor starts a
 * loop, not awaited, that calls UpdateProgress once a second until the token source is cancelled.
 * UpdateProgress hides the bar when there is no homework or trainer. Otherwise it computes the
 * expected count and passes it to SetProgress, which turns the ratio into star widths that always
 * add up to 100.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.DeviceInfo;


namespace norriTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewProgress : ContentView
    {
        /// <summary>
        /// Set to true once UpdateProgress finds homework and a trainer; nothing here sets it back
        /// to false.
        /// </summary>
        public bool enabled;

        private System.Threading.CancellationTokenSource cts;

        public ViewProgress()
        {
            InitializeComponent();

            if (cts != null)
            {
                cts.Cancel();
            }

            cts = new System.Threading.CancellationTokenSource();

            UpdateAsync();

        }

        /// <summary>
        /// Update progress every second async. 
        /// </summary>
        /// <returns>The async.</returns>
        public async Task UpdateAsync()
        {
            // Checked before each one-second wait, so a cancellation takes effect by the next tick
            // at the latest.
            while (!cts.IsCancellationRequested)
            {
                await Task.Delay(1000);

                UpdateProgress();
            }
        }

        public void UpdateProgress()
        {
            // With no homework or no trainer assigned, the bar is hidden and nothing else is
            // updated; it shows again once both are there.
            if (ClassGlobal.Homework.Count == 0 || string.IsNullOrEmpty(ClassGlobal.UserDetails.strTrainerUid))
            {
                this.ProgressControls.IsVisible = false;
                return;
            }

            this.ProgressControls.IsVisible = true;
            enabled = true;
            DateTime dateFrom;
            double doubleInterval;
            long intNumOfExercises;

            dateFrom = ClassGlobal.Homework[0].dateFrom;
            doubleInterval = ClassGlobal.Homework[0].doubleInterval;
            intNumOfExercises = ClassGlobal.Homework[0].intNumOfEx;

            // Whole elapsed days times the daily interval, e.g. dateFrom 10 days ago at interval
            // 0.5 gives 5.0.
            double doubleExercisedItems = ((DateTime.Now - dateFrom).Days) * doubleInterval;

            // The exercise count goes in as exercisedItems and the expected count as totalItems.
            // With 3 exercises and 5.0 expected, the ratio is 60.
            SetProgress(intNumOfExercises, doubleExercisedItems);
        }

        public void SetProgress(double exercisedItems, double totalItems)
        {
            double doubleRatio = 1;
            int    intRatio    = 1;

            if (enabled)
            {
                try
                {
                    doubleRatio = (exercisedItems * 100) / totalItems;
                }
                catch (Exception)
                {
                    doubleRatio = 1;
                    BoxGreen.BackgroundColor = Color.White;
                }

                this.BoxRed.BackgroundColor = Color.FromHex("eecdc5");
                this.BoxGreen.BackgroundColor = Color.FromHex("9ac8bc");
            }
            else
            {
                this.BoxRed.BackgroundColor = Color.White;
                this.BoxGreen.BackgroundColor = Color.Silver;
            }

            // Rounded to a whole percentage, e.g. 59.6 becomes 60.
            intRatio = (int)Math.Round(doubleRatio);

            // Clamped to 1..99 so both columns keep a nonzero width; a ratio over 99 also whitens
            // the red box.
            if (intRatio > 99)
            {
                intRatio = 99;
                this.BoxRed.BackgroundColor = Color.White;
            }

            if (intRatio < 1)
            {
                intRatio = 1;
            }

            // Star widths intRatio and 100 - intRatio split the bar proportionally, e.g. 30* and
            // 70*.
            ColumnDefinition coldefA = new ColumnDefinition();
            coldefA.Width = new GridLength(intRatio, GridUnitType.Star);

            ColumnDefinition coldefB = new ColumnDefinition();
            coldefB.Width = new GridLength(100 - intRatio, GridUnitType.Star);

            // Cleared first because this runs every second and would otherwise keep adding
            // columns.
            this.UserProgressBar.ColumnDefinitions.Clear();
            this.UserProgressBar.ColumnDefinitions.Add(coldefA);
            this.UserProgressBar.ColumnDefinitions.Add(coldefB);
        }
    }
}
