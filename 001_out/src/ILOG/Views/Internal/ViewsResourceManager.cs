/*
 * Looks up localized strings and objects from the assembly's embedded resource set through one
 * lazily created shared instance. Every static getter goes through GetInstance and then a
 * per-culture cache, so a value is read from the resource set once per name and culture and is
 * afterwards served from the cache. The typed getters wrap GetObject and turn a missing or wrongly
 * typed entry into a fixed default instead of throwing. The readonly string fields are resource
 * key names that callers pass as the name argument.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;


namespace ILOG.Views.Internal
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ViewsResourceManager
	{
		/// <summary>
		/// Each field holds a key into the resource set, not display text; the text comes from
		/// GetString with that key.
		/// </summary>
		public static readonly string WeekShortTitle = "weekShortTitle";
		public static readonly string WeekLongTitle = "weekLongTitle";
		public static readonly string QuarterShortTitle = "quarterShortTitle";
		public static readonly string QuarterLongTitle = "quarterLongTitle";
		public static readonly string HalfYearShortTitle = "halfYearShortTitle";
		public static readonly string HalfYearLongTitle = "halfYearLongTitle";
		public static readonly string Millisecond = "millisecond";
		public static readonly string Milliseconds = "milliseconds";
		public static readonly string Second = "second";
		public static readonly string Seconds = "seconds";
		public static readonly string Minute = "minute";
		public static readonly string Minutes = "minutes";
		public static readonly string Hour = "hour";
		public static readonly string Hours = "hours";
		public static readonly string Day = "day";
		public static readonly string Days = "days";
		public static readonly string Week = "week";
		public static readonly string Weeks = "weeks";
		public static readonly string Month = "month";
		public static readonly string Months = "months";
		public static readonly string Quarter = "quarter";
		public static readonly string Quarters = "quarters";
		public static readonly string HalfYear = "halfYear";
		public static readonly string HalfYears = "halfYears";
		public static readonly string ShortMilliseconds = "shortMilliseconds";
		public static readonly string ShortSeconds = "shortSeconds";
		public static readonly string ShortMinutes = "shortMinutes";
		public static readonly string ShortHours = "shortHours";
		public static readonly string ShortDays = "shortDays";
		public static readonly string ShortWeeks = "shortWeeks";
		public static readonly string ShortElapsedDays = "shortElapsedDays";
		public static readonly string ShortElapsedPercent = "shortElapsedPercent";
		public static readonly string DateNA = "notADate";

		/// <summary>
		/// Created on first use by GetInstance and kept for the life of the process.
		/// </summary>
		private static ViewsResourceManager _instance = null;

		private ResourceManager _resources;

		private ViewsResourceManager()
		{
			// Resources are looked up under this base name in the assembly that defines this
			// class, with culture fallback handled by ResourceManager.
			_resources = new ResourceManager("ILOG.Views.Internal.Resources",
				typeof(ViewsResourceManager).Assembly);
		}

		private static ViewsResourceManager GetInstance()
		{
			// The unlocked check avoids taking the lock once the instance exists; the second check
			// inside the lock keeps two threads racing on first use from both constructing one.
			if (_instance == null)
				lock (typeof(ViewsResourceManager))
				{
					if (_instance == null)
					_instance = new ViewsResourceManager();
				}
			return _instance;
		}

		/// <summary>
		/// Maps a CultureInfo to a Hashtable of resource name to value; filled lazily by both cache
		/// lookups and never cleared.
		/// </summary>
		private Hashtable _cultureCache = new Hashtable();
		private object GetObjectInCache(string name, CultureInfo culture)
		{
			// A null culture means the current UI culture, which is also the key the cache entry
			// is stored under.
			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			Hashtable hashTable = _cultureCache[culture] as Hashtable;

			if (hashTable == null)
			{
				hashTable = new Hashtable();
				_cultureCache[culture] = hashTable;
			}

			object res = hashTable[name];
			// A missing resource is not cached, so each later request for that name asks the
			// ResourceManager again.
			if (res == null)
			{
				res = _resources.GetObject(name, culture);
				if (res != null)
					hashTable[name] = res;
			}
			return res;
		}

		private string GetStringInCache(string name, CultureInfo culture)
		{
			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			// Uses the same per-culture table as GetObjectInCache, so a name first fetched by
			// either method is served from the cache to both.
			Hashtable hashTable = _cultureCache[culture] as Hashtable;

			if (hashTable == null)
			{
				hashTable = new Hashtable();
				_cultureCache[culture] = hashTable;
			}

			object res = hashTable[name];
			if (res == null)
			{
				res = _resources.GetString(name, culture);
				if (res != null)
					hashTable[name] = res;
			}
			return (string)res;
		}

		public static object GetObject(string name)
		{
			return GetObject(null, name);
		}

		public static object GetObject(CultureInfo culture, string name)
		{
			ViewsResourceManager instance = GetInstance();
			if (instance == null)
				return null;
			return instance.GetObjectInCache(name, culture);
		}

		public static bool GetBoolean(string name)
		{
			return GetBoolean(null, name);
		}
		
		public static bool GetBoolean(CultureInfo culture, string name)
		{
			object res = GetObject(culture, name);
			// A missing entry or a stored value of any other type gives false; the getters below
			// follow the same pattern, returning zero, or a space for GetChar.
			if (res == null || !(res is bool))
				return false;

			return (bool)res;
		}

		public static byte GetByte(string name)
		{
			return GetByte(null, name);
		}
		
		public static byte GetByte(CultureInfo culture, string name)
		{
			object res = GetObject(culture, name);
			if (res == null || !(res is byte))
				return 0;

			return (byte)res;
		}
		
		public static char GetChar(string name)
		{
			return GetChar(null, name);
		}
		
		public static char GetChar(CultureInfo culture, string name)
		{
			object res = GetObject(culture, name);
			if (res == null || !(res is char))
				return ' ';

			return (char)res;
		}
		
		public static double GetDouble(string name)
		{
			return GetDouble(null, name);
		}
		
		public static double GetDouble(CultureInfo culture, string name)
		{
			object res = GetObject(culture, name);
			if (res == null || !(res is double))
				return 0.0;

			return (double)res;
		}
		
		public static float GetFloat(string name)
		{
			return GetFloat(null, name);
		}
		
		public static float GetFloat(CultureInfo culture, string name)
		{
			object res = GetObject(culture, name);
			if (res == null || !(res is float))
				return 0.0f;

			return (float)res;
		}

		public static int GetInt(string name)
		{
			return GetInt(null, name);
		}
		
		public static int GetInt(CultureInfo culture, string name)
		{
			object res = GetObject(culture, name);
			if (res == null || !(res is int))
				return 0;

			return (int)res;
		}
		
		public static long GetLong(string name)
		{
			return GetLong(null, name);
		}
		
		public static long GetLong(CultureInfo culture, string name)
		{
			object res = GetObject(culture, name);
			// The type test is exact: a resource stored as int and read here gives 0L, since a
			// boxed int does not test as long.
			if (res == null || !(res is long))
				return 0L;

			return (long)res;
		}
		
		public static short GetShort(string name)
		{
			return GetShort(null, name);
		}

		public static short GetShort(CultureInfo culture, string name)
		{
			object res = GetObject(culture, name);
			if (res == null || !(res is short))
				return 0;

			return (short)res;
		}
		
		public static string GetString(string name)
		{
			return GetString(null, name);
		}

		public static string GetString(CultureInfo culture, string name)
		{
			ViewsResourceManager instance = GetInstance();
			if (instance == null)
				return null;
			return instance.GetStringInCache(name, culture);
		}

		public static string GetString(string name, object[] args)
		{
			return GetString(null, name, args);
		}
		
		public static string GetString(CultureInfo culture, string name, object[] args)
		{
			string res = GetString(culture, name);
			if (res == null)
				return res;

			// Without arguments the raw text is returned unformatted, so a pattern such as "{0}
			// days" comes back with its placeholder intact; with args {3}, String.Format gives "3
			// days".
			if (args == null || args.Length <= 0)
				return res;

			return String.Format(res, args);
		}
	}
}
