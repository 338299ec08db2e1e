/*
 * Maps names to int colour values. `AddColor` keeps the first value given for a name, and
 * `GetColor` returns 0 for any name never added.
 */
using System.Collections.Generic;

namespace Eclipse.Logbook.Core.View.DutyGridView
{
  public class TimelineStyle
  {
    public TimelineStyle()
    {
      Colors = new Dictionary<string, int>();
    }

    public Dictionary<string, int> Colors { get; set; }
    public void AddColor(string name, int color)
    {
      if(!Colors.ContainsKey(name))
      {
        Colors.Add(name, color);
      }
    }

    public int GetColor(string name)
    {
      if(Colors.ContainsKey(name))
      {
        return Colors[name];
      }
      return 0;
    }
  }
}
