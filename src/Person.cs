/*
 * An immutable person name, built directly or from the JSON keys first_names and last_name. The
 * shared NullObject has both names null and stands for no person.
 */
using Newtonsoft.Json.Linq;
using System;

namespace MyDrugs
{


	[Serializable]
	public class Person
	{
		public static Person NullObject = new Person();
		public string FirstNames { get; }
		public string LastName { get; }
		/// <summary>
		/// For NullObject this yields a single space, since null plus " " plus null gives " ".
		/// </summary>
		public string FullName => FirstNames + " " + LastName;

		public bool IsNullObject()
		{
			return FirstNames == null && LastName == null;
		}

		public Person(string firstNames, string lastName)
		{
			FirstNames = firstNames;
			LastName = lastName;
		}

		private Person()
		{ }

		public static Person createFromJSON(JObject o)
		{
			var firstNames = o["first_names"].Value<string>();
			var lastName = o["last_name"].Value<string>();

			return new Person(firstNames, lastName);
		}
	}
}
