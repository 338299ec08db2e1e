// Stand-in for the logbook web server's OData query support: reads the $filter that the app's OData client
// (001 ODataExpressionVisitor) writes, e.g. Number eq 'T12' and (EndDate eq null or VIN eq '1M8...'), and tests rows with it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace LogbookServer
{
	public static class ODataFilter
	{
		private static readonly Regex Tokens = new Regex(@"\s*(\(|\)|'(?:[^']|'')*'|(?:datetime|guid)'[^']*'|[A-Za-z_][A-Za-z0-9_/]*|-?[0-9]+(?:\.[0-9]+)?)");

		/// <summary>The test a $filter stands for; no filter: every row.</summary>
		public static Func<object, bool> Parse(string filter)
		{
			if (string.IsNullOrWhiteSpace(filter))
			{
				return row => true;
			}
			var tokens = new List<string>();
			var at = 0;
			foreach (Match match in Tokens.Matches(filter))
			{
				if (match.Index != at)
				{
					throw new FormatException("$filter: cannot read '" + filter.Substring(at) + "'");
				}
				tokens.Add(match.Groups[1].Value);
				at = match.Index + match.Length;
			}
			if (filter.Substring(at).Trim() != "")
			{
				throw new FormatException("$filter: cannot read '" + filter.Substring(at) + "'");
			}
			var position = 0;
			var test = Or(tokens, ref position);
			if (position != tokens.Count)
			{
				throw new FormatException("$filter: unexpected '" + tokens[position] + "'");
			}
			return test;
		}

		private static Func<object, bool> Or(List<string> tokens, ref int position)
		{
			var left = And(tokens, ref position);
			while (position < tokens.Count && tokens[position] == "or")
			{
				position++;
				var first = left;
				var second = And(tokens, ref position);
				left = row => first(row) || second(row);
			}
			return left;
		}

		private static Func<object, bool> And(List<string> tokens, ref int position)
		{
			var left = Comparison(tokens, ref position);
			while (position < tokens.Count && tokens[position] == "and")
			{
				position++;
				var first = left;
				var second = Comparison(tokens, ref position);
				left = row => first(row) && second(row);
			}
			return left;
		}

		/// <summary>
		/// Only comparisons joined by and, or and parentheses are read. OData's not, its arithmetic
		/// operators and functions such as startswith cannot be read here.
		/// </summary>
		private static Func<object, bool> Comparison(List<string> tokens, ref int position)
		{
			if (tokens[position] == "(")
			{
				position++;
				var inner = Or(tokens, ref position);
				if (position >= tokens.Count || tokens[position] != ")")
				{
					throw new FormatException("$filter: ')' expected");
				}
				position++;
				return inner;
			}
			if (position + 2 >= tokens.Count)
			{
				throw new FormatException("$filter: comparison expected at '" + tokens[position] + "'");
			}
			var path = tokens[position].Split('/');
			var op = tokens[position + 1];
			var literal = tokens[position + 2];
			position += 3;
			return row => Test(Read(row, path), op, literal);
		}

		private static object Read(object row, string[] path)
		{
			foreach (var name in path)
			{
				if (row == null)
				{
					return null;
				}
				var property = row.GetType().GetProperty(name);
				if (property == null)
				{
					throw new FormatException("$filter: " + row.GetType().Name + " has no " + name);
				}
				row = property.GetValue(row);
			}
			return row;
		}

		private static bool Test(object value, string op, string literal)
		{
			int order;
			if (literal == "null" || value == null)
			{
				order = (literal == "null") == (value == null) ? 0 : 1;
				if (op != "eq" && op != "ne")
				{
					return false;
				}
			}
			else
			{
				order = Compare(value, literal);
			}
			switch (op)
			{
				case "eq": return order == 0;
				case "ne": return order != 0;
				case "gt": return order > 0;
				case "lt": return order < 0;
				case "ge": return order >= 0;
				case "le": return order <= 0;
			}
			throw new FormatException("$filter: unknown operator " + op);
		}

		private static int Compare(object value, string literal)
		{
			if (literal.StartsWith("datetime'"))
			{
				var time = DateTime.ParseExact(literal.Substring(9, literal.Length - 10), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
				return ((DateTime)value).CompareTo(time);
			}
			if (literal.StartsWith("guid'"))
			{
				return ((Guid)value).CompareTo(Guid.Parse(literal.Substring(5, literal.Length - 6)));
			}
			if (literal.StartsWith("'"))
			{
				return string.CompareOrdinal(Convert.ToString(value, CultureInfo.InvariantCulture), literal.Substring(1, literal.Length - 2).Replace("''", "'"));
			}
			if (literal == "true" || literal == "false")
			{
				return ((bool)value).CompareTo(literal == "true");
			}
			var number = value is Enum ? Convert.ToDecimal(Convert.ToInt64(value)) : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
			return number.CompareTo(decimal.Parse(literal, CultureInfo.InvariantCulture));
		}
	}
}
