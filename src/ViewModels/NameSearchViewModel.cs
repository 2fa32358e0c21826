using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MyDrugs.Util;
using Newtonsoft.Json.Linq;

namespace MyDrugs.ViewModels
{
    /// <summary>
    /// Decides what the drug list shows for a query: the favourites for an empty one, nothing for
    /// one that is too short, else VNR or name search results from the server.
    /// </summary>
    public class NameSearchViewModel : NotifyPropertyChanged
    {
        const int MinSearchLength = 3;
        static readonly HttpClient _httpClient = new HttpClient();

        readonly string _apiUrl;
        /// <summary>
        /// Counts the queries, so an answer that arrives after a newer query is dropped.
        /// </summary>
        int _queryCount;
        bool _isLoading;
        bool _tooShortQuery;
        bool _isTimeouted;
        bool _isFavouriteDrugs;
        bool _isVnrSearch;
        IEnumerable<DrugPackage> _results = Enumerable.Empty<DrugPackage>();

        public NameSearchViewModel(string apiUrl)
        {
            _apiUrl = apiUrl;
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            private set { _isLoading = value; OnPropertyChanged(); }
        }

        public bool TooShortQuery
        {
            get { return _tooShortQuery; }
            private set { _tooShortQuery = value; OnPropertyChanged(); }
        }

        public bool IsTimeouted
        {
            get { return _isTimeouted; }
            private set { _isTimeouted = value; OnPropertyChanged(); }
        }

        public bool IsFavouriteDrugs
        {
            get { return _isFavouriteDrugs; }
            private set { _isFavouriteDrugs = value; OnPropertyChanged(); }
        }

        public bool IsVnrSearch
        {
            get { return _isVnrSearch; }
            private set { _isVnrSearch = value; OnPropertyChanged(); }
        }

        public IEnumerable<DrugPackage> Results
        {
            get { return _results; }
            private set { _results = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// A query of digits is a VNR search, any other a name search; offline, a query long
        /// enough to search calls notifyNoInternetConnection instead.
        /// </summary>
        public async void SearchQueryChanged(string query, bool isConnected, Action notifyNoInternetConnection)
        {
            var queryNumber = ++_queryCount;
            var trimmed = query?.Trim() ?? string.Empty;

            IsFavouriteDrugs = trimmed.Length == 0;
            IsVnrSearch = trimmed.Length > 0 && trimmed.All(char.IsDigit);
            TooShortQuery = trimmed.Length > 0 && trimmed.Length < MinSearchLength;
            IsLoading = false;

            if (IsFavouriteDrugs)
            {
                Results = App.MainViewModel.MyDrugPackages.Select(d => d.Package).ToList();
                return;
            }

            Results = Enumerable.Empty<DrugPackage>();
            if (TooShortQuery)
            {
                return;
            }

            if (!isConnected)
            {
                notifyNoInternetConnection();
                return;
            }

            IsLoading = true;
            try
            {
                var json = await _httpClient.GetStringAsync(_apiUrl + "v2/search?q=" + Uri.EscapeDataString(trimmed));
                if (queryNumber == _queryCount)
                {
                    Results = JArray.Parse(json).Select(o => DrugPackage.FromListItem((JObject)o)).ToList();
                    IsLoading = false;
                }
            }
            catch (Exception e)
            {
                if (queryNumber == _queryCount)
                {
                    IsLoading = false;
                    if (e is TaskCanceledException)
                    {
                        IsTimeouted = true;
                    }
                }
            }
        }
    }
}
