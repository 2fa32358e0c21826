/*
 * Binds a list of drug packages to a RecyclerView as one header row at adapter position 0 followed
 * by one row per drug. Each instance is immutable: the constructor captures the content type,
 * query, loading and too-short flags and the list, and MyDrugsFragment builds a fresh adapter for
 * every view model change instead of updating this one. The header shows a title, a progress bar,
 * an empty-list message and an edit button, chosen from the content type and list size. Drug rows
 * highlight query matches with an HTML font tag. Clicks reach static handlers that the view
 * holders receive as delegates.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using MyDrugs.Util;
using MyDrugs.ViewModels;
using Android.Content;
using Newtonsoft.Json;
using Android.Util;

namespace MyDrugs
{
    public class DrugsAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
    {
        /// <summary>
        /// View type codes returned by GetItemViewType; OnCreateViewHolder builds a drug row only
        /// for ViewTypeItem and a header for any other value.
        /// </summary>
        const int ViewTypeHeader = 0;
        const int ViewTypeItem = 1;
        const string ColorFenvizaTurqoise = "#00BFD0";

        public enum ContentType
        {
            NameSearch,
            VnrSearch,
            Favourites
        }

        ContentType Type { get; }

        string SearchQuery { get; }

        bool Searching { get; }

        bool TooShortQuery { get; }

        List<DrugPackage> Drugs { get; }

        string HighlightedText { get; }

        /// <summary>
        /// The query is normalised to empty when null, so HighlightedText and the later
        /// IsNullOrEmpty check never see null.
        /// </summary>
        public DrugsAdapter(ContentType type, string searchQuery, bool searching, bool tooShortQuery, List<DrugPackage> drugs)
        {
            Type = type;
            SearchQuery = searchQuery ?? string.Empty;
            // Replacement text for every query match: the lowercased query wrapped in a coloured
            // font tag. Whatever case the match had in the drug text, the highlighted part is
            // always shown in the query's lowercase form.
            HighlightedText = "<font color='" + ColorFenvizaTurqoise + "'>" + SearchQuery.ToLower() + "</font>";
            Searching = searching;
            TooShortQuery = tooShortQuery;
            // The list reference is stored as given and read on every bind.
            Drugs = drugs;
        }

        /// <summary>
        /// Inflates the header layout or the drug row layout. Each holder gets its static click
        /// handler here, once, so binding never has to re-register clicks.
        /// </summary>
        public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent,
            int viewType)
        {
            View view;
            if (viewType == ViewTypeItem)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_drug, parent, false);
                return new DrugViewHolder(view, DrugClicked);
            }

            view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_drugs_header, parent, false);
            return new HeaderViewHolder(view, EditClicked);
        }

        /// <summary>
        /// An empty list still yields a count of 1, so the header (with its empty-list message) is
        /// always shown.
        /// </summary>
        public override int ItemCount => Drugs.Count + 1; // 1 more element for header

        /// <summary>
        /// Dispatches on the holder's runtime type; the only other kind this adapter creates is
        /// HeaderViewHolder.
        /// </summary>
        public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
        {
            if (holder is DrugViewHolder drugViewHolder)
            {
                PopulateDrugViewHolder(drugViewHolder, position);
            }
            else
            {
                PopulateHeaderViewHolder(holder as HeaderViewHolder);
            }
        }

        void PopulateHeaderViewHolder(HeaderViewHolder headerViewHolder)
        {
            switch (Type)
            {
                case ContentType.Favourites:
                    headerViewHolder.Title.Text = GetString(headerViewHolder.MainView, Resource.String.txt_favourites);
                    headerViewHolder.NoItems.Text = GetString(headerViewHolder.MainView, Resource.String.txt_empty_favourite_list);
                    break;

                default:
                    headerViewHolder.Title.Text = GetString(headerViewHolder.MainView, Resource.String.txt_results);
                    headerViewHolder.NoItems.Text = TooShortQuery
                        ? GetString(headerViewHolder.MainView, Resource.String.txt_search_term_too_short)
                        : GetString(headerViewHolder.MainView, Resource.String.txt_search_no_matches);
                    break;
            }

            // Visibility rules: the progress bar shows only while searching. The no-items text
            // shows only when not searching and the list is empty. The divider shows only when
            // there are drugs. The edit button shows only for a non-empty favourites list. With a
            // null list, the lifted comparisons are false, so the no-items text, divider and edit
            // button all stay hidden.
            headerViewHolder.ProgressBar.Visibility = Searching ? ViewStates.Visible : ViewStates.Gone;
            headerViewHolder.NoItems.Visibility = !Searching && (Drugs?.Count <= 0) ? ViewStates.Visible : ViewStates.Gone;
            headerViewHolder.Divider.Visibility = Drugs?.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            headerViewHolder.EditDrugs.Visibility = (Type == ContentType.Favourites && Drugs?.Count > 0) ? ViewStates.Visible : ViewStates.Gone;
        }

        void PopulateDrugViewHolder(DrugViewHolder drugViewHolder, int position)
        {
            // Adapter position 3 maps to list index 2. The drug, index and favourite flag are
            // stored on the holder because its click handler reads them at click time.
            var drug = GetDrugAt(position);

            drugViewHolder.Drug = drug;
            drugViewHolder.DrugPosition = GetDrugPosition(position);
            drugViewHolder.IsFavourite = Type == ContentType.Favourites;

            drugViewHolder.MarketAuthor.Text = drug?.MarketAuthorizationHolder;

            var nameAndInfo = drug?.NameAndInfo;
            // An empty TradenameAndStrength or DrugForm falls back to the matching part of
            // NameAndInfo (Item1 for the name, Item2 for the form).
            var tradenameAndStrength = string.IsNullOrEmpty(drug.TradenameAndStrength) ? nameAndInfo?.Item1 : drug.TradenameAndStrength;
            var drugForm = string.IsNullOrEmpty(drug.DrugForm) ? nameAndInfo?.Item2 : drug.DrugForm;

            // Without a query, the rows get plain text. The third line shows the formatted VNR in
            // VNR search and the upper-cased active ingredients otherwise.
            if (string.IsNullOrEmpty(SearchQuery))
            {
                drugViewHolder.Name.Text = tradenameAndStrength.UppercaseFirst();
                drugViewHolder.Info.Text = drugForm.UppercaseFirst();

                drugViewHolder.AdditionalInfo.Text = (Type == ContentType.VnrSearch)
                    ? drug?.FormattedVnrWithoutSpaces
                    : drug?.ActiveIngredients?.ToUpper();
            }
            else
            {
                // With a query, matches are replaced by the highlight markup first. The
                // first-letter capitalisation must therefore be HTML-aware, so it skips the
                // inserted tag.
                var name = tradenameAndStrength
                    .ReplaceCaseInsensitive(SearchQuery, HighlightedText)
                    .UppercaseFirstInHtml();

                var info = drugForm
                    .ReplaceCaseInsensitive(SearchQuery, HighlightedText)
                    .UppercaseFirstInHtml();

                var additionalInfo = (Type == ContentType.VnrSearch)
                    ? drug?.FormattedVnrWithoutSpaces?.ReplaceCaseInsensitive(SearchQuery, HighlightedText)
                    : drug?.ActiveIngredients?.ReplaceCaseInsensitive(SearchQuery, HighlightedText);

                drugViewHolder.Name.TextFormatted = Android.Text.Html.FromHtml(name ?? string.Empty);
                drugViewHolder.Info.TextFormatted = Android.Text.Html.FromHtml(info ?? string.Empty);
                // The all-caps transformation is switched off here. Upper-casing is applied to the
                // string itself before it is parsed as HTML.
                drugViewHolder.AdditionalInfo.SetAllCaps(false);
                drugViewHolder.AdditionalInfo.TextFormatted = Android.Text.Html.FromHtml(additionalInfo?.ToUpper() ?? string.Empty);
            }

            // Visibility checks the raw Vnr or ActiveIngredients, not the formatted or highlighted
            // text shown.
            if (Type == ContentType.VnrSearch)
            {
                drugViewHolder.AdditionalInfo.Visibility = string.IsNullOrEmpty(drug?.Vnr) ? ViewStates.Gone : ViewStates.Visible;
            }
            else
            {
                drugViewHolder.AdditionalInfo.Visibility = string.IsNullOrEmpty(drug?.ActiveIngredients) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        /// <summary>
        /// Returns null if the view, its context or its resources are null.
        /// </summary>
        static string GetString(View view, int resId)
        {
            return view?.Context?.Resources?.GetString(resId);
        }

        /// <summary>
        /// A null drug, which arises when the position falls outside the list, is ignored. Online,
        /// or for any non-favourite list, the drug is opened by its Vnr. Offline favourites are
        /// opened by their list index instead.
        /// </summary>
        static void DrugClicked(Context ctx, DrugPackage drug, int position, bool isFavourite)
        {
            if (drug != null)
            {
                if (UIUtils.IsConnectedToNetwork(ctx) || !isFavourite)
                {
                    DrugDetailsActivity.OpenDrug(ctx, drug.Vnr);
                }
                else
                {
                    DrugDetailsActivity.OpenFavouriteDrug(ctx, position);
                }
            }
        }

        /// <summary>
        /// Opens the favourites edit screen; does nothing without a context.
        /// </summary>
        static void EditClicked(Context ctx)
        {
            if (ctx != null)
            {
                var intent = new Intent(ctx, typeof(EditDrugListActivity));
                ctx.StartActivity(intent);
            }
        }

        /// <summary>
        /// Shifts past the header row: adapter position 1 is drug index 0.
        /// </summary>
        int GetDrugPosition(int adapterPosition)
        {
            return adapterPosition - 1; // Exclude header
        }

        /// <summary>
        /// ElementAtOrDefault yields null for an index outside the list, such as the header's index
        /// of -1.
        /// </summary>
        DrugPackage GetDrugAt(int adapterPosition)
        {
            return Drugs.ElementAtOrDefault(GetDrugPosition(adapterPosition));
        }

        /// <summary>
        /// Only position 0 is the header; every other position is a drug row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return (position == 0) ? ViewTypeHeader : ViewTypeItem;
        }

        /// <summary>
        /// Looks up and styles the header's child views once. The edit button's click passes the
        /// header view's current context to the supplied handler.
        /// </summary>
        public class HeaderViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
        {
            public View MainView { get; }

            public TextView Title { get; }

            public TextView NoItems { get; }

            public View Divider { get; }

            public ProgressBar ProgressBar { get; }

            public ImageView EditDrugs { get; }

            public HeaderViewHolder(View view, System.Action<Context> editClicked) : base(view)
            {
                MainView = view;
                Title = view.FindViewById<TextView>(Resource.Id.text_view_title);
                Title.Typeface = UIUtils.TypefaceForWeight(view.Context, FontWeight.Medium);
                Title.SetTextSize(ComplexUnitType.Sp, 14);

                NoItems = view.FindViewById<TextView>(Resource.Id.text_view_no_results);
                NoItems.Typeface = UIUtils.TypefaceForWeight(view.Context, FontWeight.Regular);
                Divider = view.FindViewById(Resource.Id.divider);
                ProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);
                EditDrugs = view.FindViewById<ImageView>(Resource.Id.edit_drugs);
                EditDrugs.Click += (sender, e) =>
                {
                    editClicked(MainView.Context);
                };
            }
        }

        /// <summary>
        /// Drug, DrugPosition and IsFavourite are rewritten on every bind. A recycled holder's
        /// click therefore always reports the row it currently shows.
        /// </summary>
        public class DrugViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
        {
            public DrugPackage Drug { get; set; }

            public int DrugPosition { get; set; }

            public bool IsFavourite { get; set; }

            public View MainView { get; }

            public TextView Name { get; }

            public TextView Info { get; }

            public TextView MarketAuthor { get; }

            public TextView AdditionalInfo { get; }

            public DrugViewHolder(View view, System.Action<Context, DrugPackage, int, bool> drugClicked) : base(view)
            {
                MainView = view;
                // The lambda reads the properties when the click happens, not when the holder is
                // created.
                MainView.Click += (sender, e) =>
                {
                    drugClicked(MainView.Context, Drug, DrugPosition, IsFavourite);
                };

                Name = view.FindViewById<TextView>(Resource.Id.text_view_drug_name);
                Info = view.FindViewById<TextView>(Resource.Id.text_view_drug_info);
                MarketAuthor = view.FindViewById<TextView>(Resource.Id.text_view_market_author);
                AdditionalInfo = view.FindViewById<TextView>(Resource.Id.text_view_additional_info);

                Name.Typeface = UIUtils.TypefaceForWeight(view.Context, FontWeight.Bold);
                Name.SetTextSize(ComplexUnitType.Sp, 16);
                Info.Typeface = UIUtils.TypefaceForWeight(view.Context, FontWeight.Regular);
                Info.SetTextSize(ComplexUnitType.Sp, 16);
                MarketAuthor.Typeface = UIUtils.TypefaceForWeight(view.Context, FontWeight.Medium);
                MarketAuthor.SetTextSize(ComplexUnitType.Sp, 14);
                AdditionalInfo.Typeface = UIUtils.TypefaceForWeight(view.Context, FontWeight.Medium);
                AdditionalInfo.SetTextSize(ComplexUnitType.Sp, 14);
            }
        }
    }
}
