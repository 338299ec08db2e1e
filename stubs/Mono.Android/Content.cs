// Stand-in for the Android/Java libraries (Mono.Android): Android.Content, Android.Content.PM and Android.Content.Res,
// with the app's resources (ids, layouts, menus, values) read from its Resource class and its Resources folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string VibratorService = "vibrator";
		public const string LocationService = "location";
		public const string InputMethodService = "input_method";
		public const string TelephonyService = "phone";
		public const string ConnectivityService = "connectivity";
		public const string WifiService = "wifi";
		public const string LayoutInflaterService = "layout_inflater";

		static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

		public Context()
		{
		}

		public Context(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public virtual Context ApplicationContext
		{
			get { return Android.App.Application.Context; }
		}

		public virtual Resources Resources
		{
			get { return Resources.System; }
		}

		public virtual AssetManager Assets
		{
			get { return AssetManager.Instance; }
		}

		public virtual PackageManager PackageManager
		{
			get { return PackageManager.Instance; }
		}

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (services)
			{
				Java.Lang.Object service;
				if (!services.TryGetValue(name, out service))
				{
					service = CreateService(name);
					services[name] = service;
				}
				return service;
			}
		}

		static Java.Lang.Object CreateService(string name)
		{
			switch (name)
			{
				case VibratorService: return new Android.OS.Vibrator();
				case LocationService: return new Android.Locations.LocationManager();
				case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case TelephonyService: return new Android.Telephony.TelephonyManager();
				case ConnectivityService: return new Android.Net.ConnectivityManager();
				case WifiService: return new Android.Net.Wifi.WifiManager();
				case LayoutInflaterService: return new Android.Views.LayoutInflater(Android.App.Application.Context);
			}
			return null;
		}

		public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
		{
			return new TypedArray(set, attrs, Resources);
		}

		public virtual void StartActivity(Intent intent)
		{
			Android.App.Activity.Start(null, intent, -1, null);
		}
	}

	[Flags]
	public enum ActivityFlags { GrantReadUriPermission = 0x1 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}

		public string Action { get; set; }
		public string Type { get; private set; }

		/// <summary>The app's class this intent starts (null for an action).</summary>
		public Type ComponentType { get; private set; }

		/// <summary>What the started app may do with the intent's content URIs.</summary>
		public ActivityFlags Flags { get; private set; }

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetType(string type)
		{
			Type = type;
			return this;
		}

		public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, bool value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, Android.OS.IParcelable value) { Extras[name] = value; return this; }

		public string GetStringExtra(string name)
		{
			object value;
			return Extras.TryGetValue(name, out value) ? value as string : null;
		}

		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.Extras[ExtraIntent] = target;
			chooser.Extras[ExtraTitle] = title;
			return chooser;
		}
	}

	public class ActivityNotFoundException : Exception
	{
		public void PrintStackTrace()
		{
			Console.Error.WriteLine(this);
		}
	}

	public interface IDialogInterface
	{
		void Dismiss();
		void Cancel();
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; private set; }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Landscape = 0, Portrait = 1, Sensor = 4 }

	[Flags]
	public enum PackageInfoFlags { MatchDefaultOnly = 65536 }

	public class ResolveInfo : Java.Lang.Object
	{
	}

	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();

		/// <summary>The camera answers image-capture requests; no other outside activity is installed.</summary>
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
		{
			var list = new List<ResolveInfo>();
			if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
				list.Add(new ResolveInfo());
			return list;
		}
	}
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
	}

	public class AssetFileDescriptor : Java.Lang.Object
	{
		public Java.IO.FileDescriptor FileDescriptor { get; internal set; }
		public long StartOffset { get; internal set; }
		public long Length { get; internal set; }
	}

	public class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		/// <summary>Opens a file of the app's Assets folder (beside Resources); throws as Android does when it is absent.</summary>
		public AssetFileDescriptor OpenFd(string fileName)
		{
			var folder = StandIn.ResourcesFolder == null ? null : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(StandIn.ResourcesFolder)), "Assets");
			var path = folder == null ? null : Path.Combine(folder, fileName);
			if (path == null || !System.IO.File.Exists(path))
				throw new Java.IO.FileNotFoundException(fileName);
			return new AssetFileDescriptor { FileDescriptor = new Java.IO.FileDescriptor { Path = path }, Length = new FileInfo(path).Length };
		}
	}

	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Exception
		{
			public NotFoundException(string message)
				: base(message)
			{
			}
		}

		static readonly Resources system = new Resources();
		readonly Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics { Density = 2f, WidthPixels = 1080, HeightPixels = 1920 };

		public static Resources System
		{
			get { return system; }
		}

		public Android.Util.DisplayMetrics DisplayMetrics
		{
			get { return metrics; }
		}

		public Android.Graphics.Color GetColor(int id)
		{
			return new Android.Graphics.Color(ResourceTable.ParseColor(ResourceTable.Value(id)));
		}

		public int GetDimensionPixelSize(int id)
		{
			return (int)Math.Round(GetDimension(id));
		}

		public float GetDimension(int id)
		{
			return ResourceTable.ParseDimension(ResourceTable.Value(id));
		}

		public Android.Graphics.Drawables.Drawable GetDrawable(int id)
		{
			string value;
			if (ResourceTable.TryValue(id, out value))
				return new Android.Graphics.Drawables.ColorDrawable(new Android.Graphics.Color(ResourceTable.ParseColor(value)));
			return new Android.Graphics.Drawables.ResourceDrawable(ResourceTable.NameOf(id));
		}

		/// <summary>The name of a resource number (e.g. the Resource.Id name of a view's id).</summary>
		public string GetResourceEntryName(int id)
		{
			return ResourceTable.NameOf(id);
		}

		/// <summary>The number of a resource name; defType is "id", "layout", "menu", "drawable", "string", "color", "dimen"...</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			return ResourceTable.Number(defType, name, false);
		}
	}

	public class TypedArray : Java.Lang.Object
	{
		readonly string[] values;
		readonly Resources resources;

		internal TypedArray(IAttributeSet set, int[] attrs, Resources resources)
		{
			this.resources = resources;
			values = new string[attrs == null ? 0 : attrs.Length];
			var xml = set as XmlAttributeSet;
			var names = ResourceTable.StyleableAttributes(attrs);
			for (int i = 0; xml != null && i < values.Length; i++)
				if (names[i] != null)
					values[i] = xml.Find(names[i]);
		}

		string Get(int index)
		{
			return index >= 0 && index < values.Length ? ResourceTable.Resolve(values[index]) : null;
		}

		public bool GetBoolean(int index, bool defValue)
		{
			var value = Get(index);
			return value == null ? defValue : string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}

		public string GetString(int index)
		{
			return Get(index);
		}

		public Android.Graphics.Color GetColor(int index, int defValue)
		{
			var value = Get(index);
			return new Android.Graphics.Color(value == null ? defValue : ResourceTable.ParseColor(value));
		}

		public float GetDimension(int index, float defValue)
		{
			var value = Get(index);
			return value == null ? defValue : ResourceTable.ParseDimension(value);
		}

		public int GetDimensionPixelSize(int index, int defValue)
		{
			var value = Get(index);
			return value == null ? defValue : (int)Math.Round(ResourceTable.ParseDimension(value));
		}

		public int GetInteger(int index, int defValue)
		{
			var value = Get(index);
			return value == null ? defValue : ResourceTable.ParseInteger(value);
		}

		public int GetInt(int index, int defValue)
		{
			return GetInteger(index, defValue);
		}

		public void Recycle()
		{
		}
	}

	/// <summary>The app's resources: names and numbers from its Resource class, files from its Resources folder.</summary>
	internal static class ResourceTable
	{
		static Type loadedClass;
		static string loadedFolder;
		static readonly Dictionary<string, Dictionary<string, int>> numbers = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		static readonly Dictionary<int[], string> styleables = new Dictionary<int[], string>();
		static readonly Dictionary<int[], string[]> attributeNames = new Dictionary<int[], string[]>();
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static readonly Dictionary<string, int> enums = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		static int nextNumber = 0x7f300000;
		static readonly object locker = new object();

		static void Ensure()
		{
			lock (locker)
			{
				if (loadedClass == StandIn.ResourceClass && loadedFolder == StandIn.ResourcesFolder)
					return;
				loadedClass = StandIn.ResourceClass;
				loadedFolder = StandIn.ResourcesFolder;
				numbers.Clear();
				names.Clear();
				styleables.Clear();
				attributeNames.Clear();
				values.Clear();
				enums.Clear();
				if (loadedClass != null)
					LoadClass(loadedClass);
				if (loadedFolder != null && Directory.Exists(Path.Combine(loadedFolder, "values")))
					foreach (var file in Directory.GetFiles(Path.Combine(loadedFolder, "values"), "*.xml"))
						LoadValues(XDocument.Load(file).Root);
			}
		}

		static void LoadClass(Type resource)
		{
			foreach (var nested in resource.GetNestedTypes())
			{
				var kind = nested.Name;
				var map = new Dictionary<string, int>();
				numbers[kind] = map;
				if (kind == "Styleable")
					continue;
				foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
					if (field.FieldType == typeof(int))
					{
						var number = (int)field.GetValue(null);
						map[field.Name] = number;
						if (!names.ContainsKey(number) || kind == "Id")
							names[number] = field.Name;
					}
			}
			var styleable = resource.GetNestedType("Styleable");
			if (styleable == null)
				return;
			var constants = styleable.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)).ToList();
			var arrays = styleable.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int[])).Select(f => f.Name).ToList();
			foreach (var field in styleable.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int[])))
			{
				var array = (int[])field.GetValue(null);
				if (array == null)
				{
					// The designer leaves the arrays unset (Xamarin fills them at start-up): give each its attributes' numbers.
					var prefix = field.Name + "_";
					var own = constants.Where(c => c.Name.StartsWith(prefix, StringComparison.Ordinal)).ToList();
					array = new int[own.Count == 0 ? 0 : own.Max(c => (int)c.GetValue(null)) + 1];
					foreach (var c in own)
						array[(int)c.GetValue(null)] = Number("attr", c.Name.Substring(prefix.Length), false);
					if (!field.IsInitOnly && !field.IsLiteral)
						field.SetValue(null, array);
				}
				styleables[array] = field.Name;
				var attrs = new string[array.Length];
				foreach (var c in constants)
				{
					// The owner is the longest array name the constant starts with (FlowLayout_x against FlowLayout_Layout_x).
					var owner = arrays.Where(a => c.Name.StartsWith(a + "_", StringComparison.Ordinal)).OrderByDescending(a => a.Length).FirstOrDefault();
					var index = (int)c.GetValue(null);
					if (owner == field.Name && index < attrs.Length)
						attrs[index] = c.Name.Substring(owner.Length + 1);
				}
				attributeNames[array] = attrs;
			}
		}

		static void LoadValues(XElement root)
		{
			foreach (var e in root.Elements())
			{
				var name = (string)e.Attribute("name");
				if (name == null)
					continue;
				var kind = e.Name.LocalName;
				if (kind == "item" && e.Attribute("type") != null)
					kind = (string)e.Attribute("type");
				if (kind == "declare-styleable")
				{
					foreach (var attr in e.Elements("attr"))
						LoadEnums(attr);
					continue;
				}
				if (kind == "attr")
				{
					LoadEnums(e);
					continue;
				}
				values[Kind(kind) + "/" + name] = e.Value.Trim();
			}
		}

		static void LoadEnums(XElement attr)
		{
			foreach (var item in attr.Elements().Where(x => x.Name.LocalName == "enum" || x.Name.LocalName == "flag"))
				enums[(string)item.Attribute("name")] = ParseInteger((string)item.Attribute("value"));
		}

		/// <summary>The Resource nested class of an XML resource type (dimen → Dimension, attr → Attribute...).</summary>
		internal static string Kind(string xmlType)
		{
			switch (xmlType)
			{
				case "dimen": return "Dimension";
				case "attr": return "Attribute";
				case "bool": return "Boolean";
				case "anim": return "Animation";
			}
			return char.ToUpperInvariant(xmlType[0]) + xmlType.Substring(1);
		}

		/// <summary>The number of a resource; a name the Resource class lacks gets a new number when create is set (an @+id).</summary>
		public static int Number(string xmlType, string name, bool create)
		{
			Ensure();
			lock (locker)
			{
				var kind = Kind(xmlType);
				Dictionary<string, int> map;
				if (!numbers.TryGetValue(kind, out map))
					numbers[kind] = map = new Dictionary<string, int>();
				int number;
				if (map.TryGetValue(name, out number))
					return number;
				if (!create)
					return 0;
				number = nextNumber++;
				map[name] = number;
				names[number] = name;
				return number;
			}
		}

		public static string NameOf(int number)
		{
			Ensure();
			string name;
			lock (locker)
				return names.TryGetValue(number, out name) ? name : null;
		}

		static string KindOf(int number)
		{
			foreach (var pair in numbers)
				if (pair.Value.ContainsValue(number))
					return pair.Key;
			return null;
		}

		public static bool TryValue(int number, out string value)
		{
			Ensure();
			value = null;
			var name = NameOf(number);
			var kind = name == null ? null : KindOf(number);
			return kind != null && values.TryGetValue(kind + "/" + name, out value) && (value = Resolve(value)) != null;
		}

		public static string Value(int number)
		{
			string value;
			if (!TryValue(number, out value))
				throw new Resources.NotFoundException("Resource ID #0x" + number.ToString("x") + " (" + NameOf(number) + ")");
			return value;
		}

		/// <summary>Follows @string/x, @color/x, @dimen/x to their values; other text is returned as is.</summary>
		public static string Resolve(string value)
		{
			Ensure();
			for (int depth = 0; value != null && value.StartsWith("@", StringComparison.Ordinal) && value.Contains("/") && depth < 8; depth++)
			{
				var slash = value.IndexOf('/');
				var kind = Kind(value.Substring(1, slash - 1).TrimStart('+'));
				string found;
				if (!values.TryGetValue(kind + "/" + value.Substring(slash + 1), out found))
					break;
				value = found;
			}
			return value;
		}

		public static string[] StyleableAttributes(int[] styleable)
		{
			Ensure();
			string[] attrs;
			if (styleable != null && attributeNames.TryGetValue(styleable, out attrs))
				return attrs;
			return new string[styleable == null ? 0 : styleable.Length];
		}

		public static string File(string folder, int number)
		{
			Ensure();
			var name = NameOf(number);
			if (name == null || loadedFolder == null)
				throw new Resources.NotFoundException("Resource ID #0x" + number.ToString("x"));
			var dir = Path.Combine(loadedFolder, folder);
			foreach (var candidate in new[] { name + ".xml", name + ".axml" })
				if (System.IO.File.Exists(Path.Combine(dir, candidate)))
					return Path.Combine(dir, candidate);
			var any = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
			if (any == null)
				throw new Resources.NotFoundException(folder + "/" + name + ".xml");
			return any;
		}

		public static int ParseColor(string value)
		{
			value = Resolve(value).Trim().TrimStart('#');
			if (value.Length == 3 || value.Length == 4)
				value = string.Concat(value.Select(c => new string(c, 2)));
			if (value.Length == 6)
				value = "ff" + value;
			return unchecked((int)uint.Parse(value, NumberStyles.HexNumber));
		}

		public static float ParseDimension(string value)
		{
			value = Resolve(value).Trim();
			var unit = new string(value.Reverse().TakeWhile(char.IsLetter).Reverse().ToArray());
			var number = float.Parse(value.Substring(0, value.Length - unit.Length), CultureInfo.InvariantCulture);
			switch (unit)
			{
				case "dp":
				case "dip":
				case "sp":
					return number * Resources.System.DisplayMetrics.Density;
				case "pt":
					return number * Resources.System.DisplayMetrics.Density * 160f / 72f;
			}
			return number;
		}

		public static int ParseInteger(string value)
		{
			value = Resolve(value).Trim();
			int number;
			if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				return Convert.ToInt32(value.Substring(2), 16);
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return number;
			lock (locker)
				return value.Split('|').Sum(part => enums.TryGetValue(part.Trim(), out number) ? number : 0);
		}
	}
}
