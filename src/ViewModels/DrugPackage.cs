/*
 * Holds one drug package's data for binding: each property setter stores its field and raises a
 * change notification, and most do so only when the value differs. Packages are built from JSON
 * either as a light list item or in full through FromObject and Update. LoadFully fetches the full
 * record for the current Vnr from the API and passes it through Update, then reports the outcome
 * through IsValid or an "IsTimeouted" notification. Update ends by deriving the logo and read-more
 * button state from raw fields. Static helpers cache a package's specification PDF under a path
 * keyed by Vnr, so download, lookup and removal must use the same vnr string.
 */
using MyDrugs.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.IO;
using System.Threading.Tasks;
using System.Net;
using Android.Content;
using Android.Runtime;

namespace MyDrugs.ViewModels
{
	/// <summary>
	/// Serializable lets BinaryFormatter store whole instances; the static HttpClient belongs to no
	/// instance and is not serialized with one.
	/// </summary>
	[Serializable]
	public class DrugPackage : NotifyPropertyChanged
	{
		/// <summary>
		/// Every instance shares this client for LoadFully requests; the PDF download below creates
		/// its own.
		/// </summary>
		static HttpClient _httpClient = new HttpClient();

		private string _vnr;
		private string _tradenameandstrength;
		private string _drugform;
		private string _name;
		private string _packageText;
		private string _marketAuthorizationHolder;
		private string _indications;
		private string[] _indicationsList;
		private string _activeIngredients;
		private string _activeIngredientsDetail;
		private string _format;
		private string _container;
		private string _substituteTradeNames;
		private string _infoText;
		private string _geneticTests;
		private DateTime _storedDate;
		private Uri _spcURL;
		private bool _affectsDrivingAbility;
		private bool _affectsToCNS;

		private bool _isGeneticallyVariable;
		private bool _prescriptionFlag;
		private bool _obsoleteFlag;
		private DateTime? _quitDate;
		private Uri _logoFile;
		private string _readmoreText;
		private string _readmoreColor;
		private string _readmoreUrl;
		private bool _isValid;
		private bool _hasLogo;
		private bool _hasReadmoreButton;
		private GeneticInfo _geneticInfo;
		private string _html;

		#region Static content

		/// <summary>
		/// Combines the app's personal folder with "&lt;vnr&gt;-specification.pdf", so vnr "123456"
		/// gives ".../123456-specification.pdf"; the download and the removal both go through here.
		/// </summary>
		public static string GetLocalSpecificationPath(string vnr)
		{
			var localPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			return Path.Combine(localPath, $"{vnr}-specification.pdf");
		}

		/// <summary>
		/// Streams the PDF at spcUrl into a ".part" file, then moves that file over the cached path
		/// with overwrite. Any failure, whether network, non-success status or IO, is swallowed, so
		/// the caller gets a completed task either way and must check whether the file exists.
		/// </summary>
		public static async Task DownloadSpecificationPdfFileForLaterUse(Uri spcUrl, string vnr)
		{
			try
			{
				var pdfFilePath = GetLocalSpecificationPath(vnr);
				var partFilePath = pdfFilePath + ".part";

				using (var httpClient = new HttpClient())
				{
					// ResponseHeadersRead returns once the headers arrive, so the body is copied
					// as a stream instead of being buffered whole in memory.
					using (var response = await httpClient.GetAsync(spcUrl, HttpCompletionOption.ResponseHeadersRead))
					{
						// Ensure the response was successful
						response.EnsureSuccessStatusCode();

						// Get the stream from the response
						using (var stream = await response.Content.ReadAsStreamAsync())
						{
							// Save the downloaded PDF beside the cached one, which it replaces only once
							// it is whole
							using (var fileStream = new FileStream(partFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
							{
								await stream.CopyToAsync(fileStream);
							}
							// Runs only after the file stream above is closed, so the move sees
							// the complete file.
							File.Move(partFilePath, pdfFilePath, true);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A missing file is not an error; nothing happens.
		/// </summary>
		public static void RemoveCachedSpecificationFile(string vnr)
		{
			var pdfFilePath = GetLocalSpecificationPath(vnr);
			if (File.Exists(pdfFilePath))
				File.Delete(pdfFilePath);
		}
		#endregion

		public string Vnr
		{
			get { return _vnr; }
			set
			{
				// Like most setters here, this equality check stops repeated assignments of the
				// same value from raising PropertyChanged.
				if (value != _vnr)
				{
					_vnr = value;
					OnPropertyChanged("Vnr");
				}
			}
		}
		public string TradenameAndStrength
		{
			get { return _tradenameandstrength; }
			set
			{
				if (value != _tradenameandstrength)
				{
					_tradenameandstrength = value;
					OnPropertyChanged("TradenameAndStrength");
				}
			}
		}
		/// <summary>
		/// Let's keep this for updaters to 2.0 and remove it later.
		/// </summary>
		[Obsolete("Let's keep this for updaters to 2.0 and remove it later.")]
		public Tuple<string, string> NameAndInfo
		{
			// With a Format, this pairs Name with it. Otherwise it splits Name at its first comma
			// only, so "Drug 10 mg, tablet, coated" gives ("Drug 10 mg", "tablet, coated"). A Name
			// without a comma gives (Name, null), and a null Name gives (null, null).
			get
			{
				if (Format != null) return new Tuple<string, string>(Name, Format);

				var nameAndInfo = Name?.Split(new char[] { ',' }, count: 2) ?? new string[0];
				return new Tuple<string, string>(nameAndInfo.ElementAtOrDefault(0)?.Trim(), nameAndInfo.ElementAtOrDefault(1)?.Trim());
			}
		}
		public string DrugForm
		{
			get { return _drugform; }
			set
			{
				if (value != _drugform)
				{
					_drugform = value;
					OnPropertyChanged("DrugForm");
				}
			}
		}
		public string Name
		{
			get { return _name; }
			set
			{
				if (value != _name)
				{
					_name = value;
					OnPropertyChanged("Name");
				}
			}
		}
		public string PackageText
		{
			get { return _packageText; }
			set
			{
				if (value != _packageText)
				{
					_packageText = value;
					OnPropertyChanged("PackageText");
				}
			}
		}
		public string MarketAuthorizationHolder
		{
			get { return _marketAuthorizationHolder; }
			set
			{
				if (value != _marketAuthorizationHolder)
				{
					_marketAuthorizationHolder = value;
					OnPropertyChanged("MarketAuthorizationHolder");
				}
			}
		}
		public string Indications
		{
			get { return _indications; }
			set
			{
				if (value != _indications)
				{
					// A null value is ignored, so the earlier text and list stay in place.
					if (value != null)
					{
						// Semicolons and newlines both separate entries, and the joined text uses
						// newlines only: "a;b\nc" stores list [a, b, c] and text "a\nb\nc".
						// Entries are not trimmed, so "a; b" keeps " b". The list is written
						// straight to the field, so no IndicationsList notification is raised.
						_indicationsList = value.Split(new char[] { ';', '\n' });
						_indications = String.Join("\n", _indicationsList);
						OnPropertyChanged("Indications");
					}
				}
			}
		}
		public string[] IndicationsList
		{
			get { return _indicationsList; }
			set
			{
				// Compares by reference, so a new array with the same items still counts as a
				// change.
				if (_indicationsList != value)
				{
					_indicationsList = value;
					OnPropertyChanged("IndicationsList");
				}
			}
		}
		public string ActiveIngredients
		{
			get { return _activeIngredients; }
			set
			{
				if (value != _activeIngredients)
				{
					_activeIngredients = value;
					OnPropertyChanged("ActiveIngredients");
				}
			}
		}
		public string ActiveIngredientsDetail
		{
			get { return _activeIngredientsDetail; }
			set
			{
				if (value != _activeIngredientsDetail)
				{
					_activeIngredientsDetail = value;
					OnPropertyChanged("ActiveIngredientsDetail");
				}
			}
		}
		public string Format
		{
			get { return _format; }
			set
			{
				if (value != _format)
				{
					_format = value;
					OnPropertyChanged("Format");
				}
			}
		}
		public string Container
		{
			get { return _container; }
			set
			{
				if (value != _container)
				{
					_container = value;
					OnPropertyChanged("Container");
				}
			}
		}
		public string SubstituteTradeNames
		{
			get { return _substituteTradeNames; }
			set
			{
				if (value != _substituteTradeNames)
				{
					_substituteTradeNames = value;
					OnPropertyChanged("SubstituteTradeNames");
				}
			}
		}
		public string InfoText
		{
			get { return _infoText; }
			set
			{
				if (value != _infoText)
				{
					_infoText = value;
					OnPropertyChanged("InfoText");
				}
			}
		}
		public string GeneticTests
		{
			get { return _geneticTests; }
			set
			{
				if (value != _geneticTests)
				{
					_geneticTests = value;
					OnPropertyChanged("GeneticTests");
				}
			}
		}
		public DateTime StoredDate
		{
			get { return _storedDate; }
			set
			{
				if (value != _storedDate)
				{
					_storedDate = value;
					OnPropertyChanged("StoredDate");
				}
			}
		}
		public Uri SpcURL
		{
			get { return _spcURL; }
			set
			{
				if (value != _spcURL)
				{
					_spcURL = value;
					OnPropertyChanged("SpcURL");
				}
			}
		}
		public bool AffectsDrivingAbility
		{
			get { return _affectsDrivingAbility; }
			set
			{
				if (value != _affectsDrivingAbility)
				{
					_affectsDrivingAbility = value;
					OnPropertyChanged("AffectsDrivingAbility");
				}
			}
		}
		public bool AffectsToCNS
		{
			get { return _affectsToCNS; }
			set
			{
				if (value != _affectsToCNS)
				{
					_affectsToCNS = value;
					OnPropertyChanged("AffectsToCNS");
				}
			}
		}
		public bool IsGeneticallyVariable
		{
			get { return _isGeneticallyVariable; }
			set
			{
				if (value != _isGeneticallyVariable)
				{
					_isGeneticallyVariable = value;
					OnPropertyChanged("IsGeneticallyVariable");
				}
			}
		}
		public bool IsPrescription
		{
			get { return _prescriptionFlag; }
			set
			{
				if (value != _prescriptionFlag)
				{
					_prescriptionFlag = value;
					OnPropertyChanged("IsPrescription");
				}
			}
		}
		public bool IsObsolete
		{
			get { return _obsoleteFlag; }
			set
			{
				if (value != _obsoleteFlag)
				{
					_obsoleteFlag = value;
					OnPropertyChanged("IsObsolete");
				}
			}
		}
		public DateTime? QuitDate
		{
			get { return _quitDate;  }
			set
			{
				if (value != _quitDate)
				{
					_quitDate = value;
					OnPropertyChanged("QuitDate");
				}
			}
        }


		public Uri LogoFile
		{
			get { return _logoFile; }
			set
			{
				if (value != _logoFile)
				{
					_logoFile = value;
					OnPropertyChanged("LogoFile");
				}
			}
		}
		public string ReadmoreText
		{
			get { return _readmoreText; }
			set
			{
				if (value != _readmoreText)
				{
					_readmoreText = value;
					OnPropertyChanged("ReadmoreText");
				}
			}
		}
		public string ReadmoreColor
		{
			get { return _readmoreColor; }
			set
			{
				// Unlike most setters, this one and those of IsValid, HasLogo, HasReadmoreButton,
				// GeneticInfo and Html raise a notification on every assignment, even of an equal
				// value.
				_readmoreColor = value;
				OnPropertyChanged("ReadmoreColor");
			}
		}
		public string ReadmoreUrl
		{
			get { return _readmoreUrl; }
			set
			{
				if (value != _readmoreUrl)
				{
					_readmoreUrl = value;
					OnPropertyChanged("ReadmoreUrl");
				}
			}
		}
		public bool IsValid
		{
			get { return _isValid; }
			set
			{
				// Because it always notifies, the IsValid = true in LoadFully reaches listeners
				// after every successful load, not only the first.
				_isValid = value;
				OnPropertyChanged("IsValid");
			}
		}
		public bool HasLogo
		{
			get { return _hasLogo; }
			set
			{
				_hasLogo = value;
				OnPropertyChanged("HasLogo");
			}
		}
		public bool HasReadmoreButton
		{
			get { return _hasReadmoreButton; }
			set
			{
				_hasReadmoreButton = value;
				OnPropertyChanged("HasReadmoreButton");
			}
		}
		public GeneticInfo GeneticInfo
		{
			get { return _geneticInfo; }
			set
			{
				_geneticInfo = value;
				OnPropertyChanged("GeneticInfo");
			}
		}
		public string FormattedVnr
		{
			get
			{
				// Needs a Vnr of at least six characters and groups the first six in pairs, so
				// "123456" gives "VNR 12 34 56"; a shorter or null Vnr throws.
				return "VNR " + Vnr.Substring(0, 2) + " " + Vnr.Substring(2, 2) + " " + Vnr.Substring(4, 2);
			}
		}
        public string FormattedVnrWithoutSpaces
        {
            get
            {
                return "VNR " + Vnr;
            }
        }

        public string Html
        {
            get { return _html; }
            set
            {
                _html = value;
                OnPropertyChanged("Html");
            }
        }

        public override string ToString()
		{
			// Gives, for example, "Drug (Vnr 123456) Holder".
			return String.Format("{0} (Vnr {1}) {2}", Name, Vnr, MarketAuthorizationHolder);
		}

		public static DrugPackage FromObject(JObject o)
		{
			// Update returns the same instance, so a new package can be created and filled in one
			// expression.
			return new DrugPackage().Update(o);
		}

		/// <summary>
		/// Fills every property from a full API record through the setters, so each change raises
		/// its notification. Only html is read with a null-conditional; spc_filename, quit_date and
		/// genetic_info may hold JSON null. The raw logo and read-more fields are handled last, to
		/// derive LogoFile, HasLogo and the read-more button state.
		/// </summary>
		public DrugPackage Update(JObject o)
		{
			Vnr = o["vnr"].Value<string>();
			Name = o["name"].Value<string>();
			TradenameAndStrength = o["tradename_strength"].Value<string>();
			DrugForm = o["drugform"].Value<string>();
			PackageText = o["pack_text"].Value<string>();
			MarketAuthorizationHolder = o["market_auth_holder"].Value<string>();
			Indications = o["indications"].Value<string>();
			ActiveIngredients = o["active_ingredients"].Value<string>();
			ActiveIngredientsDetail = o["active_ingredients_detail"].Value<string>();
			Format = o["format"].Value<string>();
			Container = o["container"].Value<string>();
			SubstituteTradeNames = o["subst_tradenames"].Value<string>();
			GeneticTests = o["genetic_tests"].Value<string>();
			AffectsToCNS = o["pkv_flag"].Value<bool>();
			AffectsDrivingAbility = o["traffic_flag"].Value<bool>();
			IsGeneticallyVariable = o["genetic_flag"].Value<bool>();
			InfoText = o["infotext"].Value<string>();
			IsPrescription = o["prescription_flag"].Value<bool>();
			// A non-null spc_filename must be an absolute URI, because the Uri constructor throws
			// on anything else.
			SpcURL = o["spc_filename"].Type == JTokenType.Null ? null : new Uri(o["spc_filename"].Value<string>());
			IsObsolete = o["obsolete_flag"].Value<bool>();
			QuitDate = o["quit_date"].Type == JTokenType.Null ? null : o["quit_date"].Value<DateTime?>();
			// GeneticInfo.FromObject parses the nested object, and a JSON null clears any earlier
			// value.
			GeneticInfo = o["genetic_info"].Type == JTokenType.Null ? null : GeneticInfo.FromObject(o["genetic_info"].Value<JObject>());
			Html = o["html"]?.Value<string>();
            var logoFile = o["logo_file"].Value<string>();
			var readmoreText = o["readmore_text"].Value<string>();
			var readmoreColor = o["readmore_color"].Value<string>();
			var readmoreUrl = o["readmore_url"].Value<string>();
			LoadLogo(logoFile);
			LoadReadmoreButton(readmoreText, readmoreUrl, readmoreColor);
			return this;
		}

		/// <summary>
		/// Builds a light package from a search list entry using only six fields, and
		/// active_ingredients may be absent. Everything else keeps its default, and IsValid stays
		/// false until LoadFully succeeds.
		/// </summary>
		public static DrugPackage FromListItem(JObject o)
		{
			return new DrugPackage()
			{
				Vnr = o["vnr"].Value<string>(),
				Name = o["name"].Value<string>(),
				TradenameAndStrength = o["tradename_strength"].Value<string>(),
				DrugForm = o["drugform"].Value<string>(),
				MarketAuthorizationHolder = o["market_auth_holder"].Value<string>(),
				ActiveIngredients = o["active_ingredients"]?.Value<string>()
			};
		}

		/// <summary>
		/// Requests the full record from the API base URL in the app's string resources plus
		/// "v2/query/vnr/&lt;Vnr&gt;". Request failures arrive as notifications rather than
		/// exceptions: cancellation or a WebException timeout raises "IsTimeouted", any other fault
		/// sets IsValid false, and success runs Update and sets IsValid true. An exception thrown
		/// while parsing or updating does reach the awaiting caller, since it faults the
		/// continuation task.
		/// </summary>
		public async Task LoadFully(Context ctx)
		{
			var url = string.Format("{0}v2/query/vnr/{1}", ctx.Resources.GetString(Resource.String.fenviza_api_url), Vnr);
            await _httpClient.GetStreamAsync(url).ContinueWith(task =>
            {
                // HttpClient's timeout cancels the task.
                if (task.IsCanceled)
                    OnPropertyChanged("IsTimeouted");
                else if (task.IsFaulted)
                {
                    // HTTP timeouts of a web request are presented as WebException
                    var ex = task.Exception.InnerException as WebException;
                    // Among faults, only a WebException with Timeout status counts as a timeout;
                    // any other fault, including an AggregateException whose inner exception is
                    // another type, is treated as invalid.
                    if (ex != null && ex.Status == WebExceptionStatus.Timeout)
                        OnPropertyChanged("IsTimeouted");
                    else
                        IsValid = false;
                }
                else
                {
                    // Disposing the reader also disposes the response stream.
                    using (TextReader reader = new StreamReader(task.Result))
                    {
                        var json = reader.ReadToEnd();
                        Update(JObject.Parse(json));
                        IsValid = true;
                    }
                }
            });
		}

		/// <summary>
		/// Shows the button only when text, URL and color are all present and the color has exactly
		/// six characters; the color then gets a leading "#", so "1a2b3c" becomes "#1a2b3c".
		/// Otherwise only HasReadmoreButton is cleared, and the earlier text, URL and color stay.
		/// </summary>
		private void LoadReadmoreButton(string text, string url, string colorHex)
		{
			if (text != null && url != null && colorHex != null && colorHex.Length == 6)
			{
				ReadmoreText = text;
				ReadmoreUrl = url;
				ReadmoreColor = "#" + colorHex;
				HasReadmoreButton = true;
			}
			else HasReadmoreButton = false;
		}

		private void LoadLogo(string logoUrl)
		{
			if (logoUrl != null)
			{
				Uri uri;
				if (Uri.TryCreate(logoUrl, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp))
				{
					LogoFile = uri;
					HasLogo = true;
				}
			}
			else HasLogo = false;
		}
	}
}
