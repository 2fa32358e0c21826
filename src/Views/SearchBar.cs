/*
 * Two-button search-mode toggle, by name or by Vnr, with an indicator image placed under the
 * selected button. Clicking a button only raises SelectionChanged; the owner must set
 * SelectedButton to change the visual state. Setting SelectedButton recolours the buttons and
 * requests a layout. OnMeasure then moves the indicator into the selected slot.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MyDrugs.Util;

namespace MyDrugs.Views
{
    public class SearchBar : AbsoluteLayout
    {
        public event EventHandler<SearchBarSelectionEventArgs> SelectionChanged;

        /// <summary>
        /// The same grey for both states; the deselected one has a lower alpha and so looks faded.
        /// </summary>
        private Color _selected = Color.ParseColor("#ff444444");
        private Color _deselected = Color.ParseColor("#66444444");

        /// <summary>
        /// -1 means nothing is selected yet. With it, neither button is coloured as selected, and
        /// OnMeasure places the indicator one slot left of the first button.
        /// </summary>
        private int _button = -1;

        public SearchBar(Context context) : base(context)
        {
            Initialize();
        }

        public SearchBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SearchBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected ImageView Indicator { get; set; }
        protected Button nameButton { get; set; }
        protected Button vnrButton { get; set; }

        /// <summary>
        /// Every constructor runs this, so the child buttons and the indicator exist before any
        /// measure or selection.
        /// </summary>
        private void Initialize()
        {
            var view = View.Inflate(Context, Resource.Layout.search_bar, this);
            nameButton = view.FindViewById<Button>(Resource.Id.search_by_name_button);
            vnrButton = view.FindViewById<Button>(Resource.Id.search_by_vnr_button);

            nameButton.Typeface = UIUtils.TypefaceForWeight(Context, FontWeight.Regular);
            vnrButton.Typeface = UIUtils.TypefaceForWeight(Context, FontWeight.Regular);

            nameButton.Click += (_, __) =>
            {
                EmitSearchChangeEvent(SearchBarSelectionEventArgs.Selection.Name);
            };
            vnrButton.Click += (_, __) =>
            {
                EmitSearchChangeEvent(SearchBarSelectionEventArgs.Selection.Vnr);
            };

            Indicator = view.FindViewById<ImageView>(Resource.Id.search_toggle_indicator);
        }

        public int SelectedButton
        {
            get
            {
                return _button;
            }
            set
            {
                // Setting the current value again changes nothing and triggers no layout.
                if (_button != value)
                {
                    _button = value;
                    // Values other than the two Selection members update _button but leave the
                    // text colours as they were.
                    switch (_button)
                    {
                        case (int)SearchBarSelectionEventArgs.Selection.Name:
                            nameButton.SetTextColor(_selected);
                            vnrButton.SetTextColor(_deselected);
                            break;
                        case (int)SearchBarSelectionEventArgs.Selection.Vnr:
                            nameButton.SetTextColor(_deselected);
                            vnrButton.SetTextColor(_selected);
                            break;
                    }
                    // The indicator is placed in OnMeasure, so a new layout pass moves it.
                    RequestLayout();
                }
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = MeasureSpec.GetSize(widthMeasureSpec);
            var indicatorParams = (Indicator.LayoutParameters as AbsoluteLayout.LayoutParams);
            // The width is split into thirds, and the indicator is centred in the selected third
            // plus 8px. With width 900, Vnr (1) and an indicator 60 wide: 300 + 150 − 30 + 8 =
            // 428. Integer division drops remainders.
            indicatorParams.X = (width / 3) * SelectedButton + (width / 6) - indicatorParams.Width / 2 + 8;
            Indicator.LayoutParameters = indicatorParams;
            // The indicator's position is set before the base measure, so the layout pass uses the
            // new X.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        /// <summary>
        /// Raised even when the chosen mode is already selected.
        /// </summary>
        protected void EmitSearchChangeEvent(SearchBarSelectionEventArgs.Selection newSelection)
        {
            SelectionChanged?.Invoke(this, new SearchBarSelectionEventArgs(newSelection));
        }
    }

    public class SearchBarSelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Name is 0 and Vnr is 1, the same integers SelectedButton compares against and OnMeasure
        /// uses as the slot index.
        /// </summary>
        public enum Selection
        {
            Name,
            Vnr
        }

        public Selection NewSelection { get; set; }

        public SearchBarSelectionEventArgs(Selection selection)
        {
            NewSelection = selection;
        }
    }
}
