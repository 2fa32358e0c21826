/*
 * Maps a recommendation grade letter, A to D, to a drawable resource id. D and any other value,
 * null included, share the same image.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MyDrugs.Util;

namespace MyDrugs
{
	public class GeneticInfoUtils
	{
		private GeneticInfoUtils()
		{
		}

		public static int GetRecommendationDrawableWith(string recommendationGrade)
		{
			switch (recommendationGrade)
			{
				case "A":
					return Resource.Drawable.vihrea;
				case "B":
					return Resource.Drawable.keltainen;
				case "C":
					return Resource.Drawable.punainen_vihjeella;
				case "D":
					return Resource.Drawable.vihjeellinen;
			}
			return Resource.Drawable.vihjeellinen;
		}
	}
}
