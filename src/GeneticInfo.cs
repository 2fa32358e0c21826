/*
 * Holds one genetic test result for a drug. Each property raises a property-changed notification
 * when set, so bound views can update. FromObject builds a new instance and Update fills it from a
 * JSON object, mapping keys such as tradename, fact_code and recom_grade onto the properties.
 * Update assigns all ten properties on every call, so any key missing from the JSON sets its
 * property to null.
 */
using MyDrugs.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace MyDrugs
{


	[Serializable]
	public class GeneticInfo : NotifyPropertyChanged
	{
		private string _drugName;
		private string _testGene;
		/// <summary>
		/// Backs TestDate, and is null when the JSON has no test_date or has an explicit null
		/// there.
		/// </summary>
		private DateTime? _testMade;
		private string _ownGenotype;
		private string _recommendationGrade;
		private string _recommendationText;
		private string _introText;
		private string _descriptionText;
		private string _testAuthor;
		private string _html;

		public string DrugName
		{
			get { return _drugName; }
			set
			{
				_drugName = value;
				OnPropertyChanged("DrugName");
			}
		}

		public string TestGene
		{
			get { return _testGene; }
			set
			{
				_testGene = value;
				OnPropertyChanged("TestGene");
			}
		}

		public DateTime? TestDate
		{
			get { return _testMade; }
			set
			{
				_testMade = value;
				OnPropertyChanged("TestDate");
			}
		}

		public string OwnGenotype
		{
			get { return _ownGenotype; }
			set
			{
				_ownGenotype = value;
				OnPropertyChanged("OwnGenotype");
			}
		}

		public string RecommendationGrade
		{
			get { return _recommendationGrade; }
			set
			{
				_recommendationGrade = value;
				OnPropertyChanged("RecommendationGrade");
			}
		}

		public string RecommendationText
		{
			get { return _recommendationText; }
			set
			{
				_recommendationText = value;
				OnPropertyChanged("RecommendationText");
			}
		}

		public string IntroText
		{
			get { return _introText; }
			set
			{
				_introText = value;
				OnPropertyChanged("IntroText");
			}
		}

		public string Description
		{
			get { return _descriptionText; }
			set
			{
				_descriptionText = value;
				OnPropertyChanged("Description");
			}
		}

		public string TestAuthor
		{
			get { return _testAuthor; }
			set
			{
				_testAuthor = value;
				OnPropertyChanged("TestAuthor");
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

		public static GeneticInfo FromObject(JObject o)
		{
			return new GeneticInfo().Update(o);
		}

		public GeneticInfo Update(JObject o)
		{
			DrugName = o["tradename"]?.Value<string>();
			TestGene = o["fact_code"]?.Value<string>();
			// An explicit JSON null is checked first and mapped to null. If the key is missing the
			// result is also null; otherwise the value is converted to DateTime.
			TestDate = o["test_date"]?.Type == JTokenType.Null ? null : o["test_date"]?.Value<DateTime?>();
			OwnGenotype = o["phenotype_name"]?.Value<string>();
			RecommendationText = o["recom_text"]?.Value<string>();
			RecommendationGrade = o["recom_grade"]?.Value<string>();
			IntroText = o["intro_text"]?.Value<string>();
			Description = o["description"]?.Value<string>();
			TestAuthor = o["test_provider"]?.Value<string>();
			Html = o["html"]?.Value<string>();

			// Returning this lets FromObject create and fill an instance in a single expression.
			return this;
		}
	}
}
