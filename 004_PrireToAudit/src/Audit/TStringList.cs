/*
 * Keeps an ordered list of strings and converts it to and from comma text. GetCommaText wraps each
 * item in double quotes and joins them with commas; SetCommaText clears the list, splits the text
 * at commas outside quotes and strips the quotes from each part with __Global.DequotedStr.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
namespace PrireTo.Audit
{
	public class TStringList
	{
		public class MetaClass
		{
			internal static readonly TStringList.MetaClass fInstance;

			static MetaClass()
			{
				TStringList.MetaClass.fInstance = new TStringList.MetaClass();
			}

			public MetaClass()
			{
			}

			public static TStringList.MetaClass Instance
			{
				get { return PrireTo.Audit.TStringList.MetaClass.fInstance; }
			}

			public virtual Type ActualType
			{
				get
				{
					return typeof(TStringList);
				}
			}

			public virtual object @new()
			{
				return new TStringList();
			}
		}

		protected ArrayList FList;
		protected int GetCount()
		{
			return FList.Count;
		}

		protected string GetItem(int index)
		{
			return FList[index] as string;
		}

		protected void SetItem(int index, string value)
		{
			FList[index] = value;
		}

		/// <summary>
		/// Example: items a and b give "a","b"; a null item gives an empty pair of quotes, and an
		/// empty list gives an empty string.
		/// </summary>
		public string GetCommaText()
		{
			StringBuilder builder = new StringBuilder();
			int last = this.Count - 1;
			for (int i = 0; i <= last; i++)
			{
				builder.Append('"');
				builder.Append(FList[i]);
				builder.Append('"');
				if (i != this.Count - 1)
				{
					builder.Append(',');
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Clears first, so a null Value leaves the list empty; an empty string yields one item
		/// because the split always adds the final part.
		/// </summary>
		public void SetCommaText(string Value)
		{
			Clear();
			if (Value != null)
			{
				string[] parts = SplitCommaText(Value);
				int partCount = (parts != null ? parts.Length : 0);
				int last = partCount - 1;
				for (int i = 0; i <= last; i++)
				{
					Add(__Global.DequotedStr(parts[i], '"'));
				}
			}
		}

		/// <summary>
		/// Toggles the quoted flag at each quote character so commas between quotes stay inside a
		/// part; the quotes remain in the parts. Example: "a,b",c gives "a,b" and c.
		/// </summary>
		private static string[] SplitCommaText(string value)
		{
			ArrayList result = new ArrayList();
			bool quoted = false;
			int start = 0;
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] == '"')
				{
					quoted = !quoted;
				}
				else if (value[i] == ',' && !quoted)
				{
					result.Add(value.Substring(start, i - start));
					start = i + 1;
				}
			}
			result.Add(value.Substring(start));
			return (string[]) result.ToArray(typeof(string));
		}

		public TStringList()
		{
			FList = new ArrayList();
		}

		public virtual int Add(string value)
		{
			return FList.Add(value);
		}

		/// <summary>
		/// Appends through the virtual Add, so a subclass override of Add sees each item.
		/// </summary>
		public virtual void AddStrings(TStringList sl)
		{
			int last = sl.Count - 1;
			for (int i = 0; i <= last; i++)
			{
				Add(sl[i]);
			}
		}

		public virtual void Clear()
		{
			FList.Clear();
		}

		public virtual void Delete(int index)
		{
			FList.RemoveAt(index);
		}

		public virtual void Insert(int index, string value)
		{
			FList.Insert(index, value);
		}

		public int Count
		{
			get
			{
				return this.GetCount();
			}
		}

		public string CommaText
		{
			get
			{
				return this.GetCommaText();
			}
			set
			{
				this.SetCommaText(value);
			}
		}

		[IndexerName("Items")]
		public string this[int Index]
		{
			get
			{
				return this.GetItem(Index);
			}
			set
			{
				this.SetItem(Index, value);
			}
		}

		public virtual TStringList.MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TStringList.MetaClass.fInstance;
		}
	}
}
